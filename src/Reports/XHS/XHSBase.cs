/*
 * Abstract per-carrier printer profile for the XHS family. Subclasses supply codes, a report
 * template, service types, pay methods, service info and a form rewrite hook, and CreateInstance
 * maps a carrier code to a subclass. Per-carrier options are the section under Code in one JSON
 * string. That string is read from the user setting HSELogisticsOption, or from the system setting
 * of that name when the user value is empty. Options and UniformIdentity parse it lazily into
 * instance caches, and SetDefaultServiceType merges a changed section back and saves the whole
 * string. Printer offsets come from KSPrintOption through a static cache of this class alone.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Evmenia.DranoNo;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    /// <summary>
    /// 新湖商云打单打印器的基类
    /// </summary>
    public abstract class XHSBase
    {
        /// <summary>
        /// This carrier's options section; null until one is found under Code or assigned through
        /// the setter.
        /// </summary>
        private Jayrock.Json.JsonObject options;
        /// <summary>
        /// Null until the uniform identity flag has been read; once it holds a value, the getter
        /// returns it without parsing again.
        /// </summary>
        private bool? uniformIdentity;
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

        public static XHSBase CreateInstance(string code)
        {
            // Here EMS, EYB and POSTB each get their own class. Unlisted codes such as ZJS or
            // KYSY, and null, yield null.
            switch (code)
            {
                case "ZTO":
                    return new XHSZTO();
                case "YTO":
                    return new XHSYTO();
                case "STO":
                    return new XHSSTO();
                case "EMS":
                    return new XHSEMS();
                case "EYB":
                    return new XHSEYB();
                case "POSTB":
                    return new XHSPOSTB();
                case "SF":
                    return new XHSSF();
                case "YUNDA":
                    return new XHSYUNDA();
                case "DBKD":
                    return new XHSDBKD();
                case "JDKD":
                    return new XHSJDKD();
                case "LB":
                case "LBEX":
                case "JTSD":
                    return new XHSJTSD();
                case "CP570969":
                case "DISTRIBUTOR_13503931":
                    return new XHSDN();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Null unless a subclass overrides it.
        /// </summary>
        public virtual string BrandCode
        {
            get { return null; }
        }

        public Jayrock.Json.JsonObject Options
        {
            get
            {
                // The settings value is fetched on every call, but parsing happens only while no
                // section is cached, so later edits are not picked up once a section is held.
                string value = UserSetting.HSELogisticsOption;
                if (string.IsNullOrEmpty(value))
                {
                    value = AppCache.GetSystemSettingValue("HSELogisticsOption", string.Empty);
                }

                if (options == null && !string.IsNullOrEmpty(value))
                {
                    Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
                    try
                    {
                        o.Import(new Jayrock.Json.JsonTextReader(new StringReader(value)));

                        // If no object sits under Code, options stays null and the next call
                        // parses the string again.
                        if (o.Contains(Code))
                        {
                            options = o[Code] as Jayrock.Json.JsonObject;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged and the getter returns null.
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return options;
            }
            // Only replaces the in-memory section; SetDefaultServiceType is what writes it to
            // settings.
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
                    string value = UserSetting.HSELogisticsOption;
                    if (string.IsNullOrEmpty(value))
                    {
                        value = AppCache.GetSystemSettingValue("HSELogisticsOption", string.Empty);
                    }

                    if (!string.IsNullOrEmpty(value))
                    {
                        Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
                        try
                        {
                            o.Import(new Jayrock.Json.JsonTextReader(new StringReader(value)));

                            // These keys are read from the top level of the JSON, so one flag
                            // covers every carrier in this family. A missing key leaves the flag
                            // unread and yields false.
                            if (o.Contains("UniformIdentity"))
                            {
                                // A value bool.Parse rejects throws and ends in the catch below,
                                // giving false.
                                uniformIdentity = bool.Parse(o["UniformIdentity"].ToString());
                                if (uniformIdentity.Value)
                                {
                                    // Shop nickname and owner id are loaded only when the flag is
                                    // true; OwnerId must parse as a long.
                                    if (o.Contains("OtherShop"))
                                    {
                                        UniformIdentityOtherShop = o["OtherShop"].ToString();
                                    }
                                    if (o.Contains("OwnerId"))
                                    {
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
                    // Empty settings, a missing key or a parse error all land here.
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
        /// Filled from OwnerId while uniform identity is on; 0 by default.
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
                // "STANDARD_EXPRESS" is returned when there is no section for this carrier or the
                // section has no DefaultServiceType.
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
            // Reading Options first keeps any saved keys of this section; a new object is made
            // only when none exists.
            if (Options == null)
            {
                Options = new Jayrock.Json.JsonObject();
            }

            Options.Put("DefaultServiceType", type);

            // The full string is parsed into a new object so other carriers' sections and
            // top-level keys survive; only the entry under Code is overwritten.
            Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
            try
            {
                string value = UserSetting.HSELogisticsOption;
                if (string.IsNullOrEmpty(value))
                {
                    value = AppCache.GetSystemSettingValue("HSELogisticsOption", string.Empty);
                }
                if (!string.IsNullOrEmpty(value))
                {
                    o.Import(new Jayrock.Json.JsonTextReader(new StringReader(value)));
                }
                o.Put(Code, Options);
                // The merged string goes to the user setting even if it started from the system
                // fallback, so the user value wins from then on.
                UserSetting.HSELogisticsOption = o.ToString();
                UserSetting.SaveSettingValue("HSELogisticsOption", UserSetting.HSELogisticsOption);
            }
            catch (Exception ex)
            {
                // On a save failure the new type stays in memory for this instance only.
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Static, shared by every XHSBase instance and independent of the WXBase cache.
        /// </summary>
        private static Jayrock.Json.JsonObject printOptions;

        /// <summary>
        /// 取打印机偏航设置信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetPrintOption(string name)
        {
            // Without a KSPrintOption value, null is returned and the cache is left as is.
            if (!string.IsNullOrEmpty(UserSetting.KSPrintOption))
            {
                if (printOptions == null)
                {
                    // Cached before Import, so a failed parse leaves an empty or partial object in
                    // place until ResetPrintOption.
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
            // Forces the next lookup to parse KSPrintOption afresh.
            printOptions = null;
        }
    }
}
