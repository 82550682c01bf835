/*
 * Base for Pinduoduo waybill printers. It fixes the per-carrier contract and an overridable
 * freight flag. One JSON settings string, with the user value first and the system value as
 * fallback, gives each carrier its options, a default service type and a flag for using another
 * shop's or an unbound account's waybills. SetDefaultServiceType merges edits back into that whole
 * string and saves it. CreateInstance resolves plain carrier codes plus several alias codes to new
 * printer objects.
 */
using System;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    /// <summary>
    /// 拼多多电子面单打印器的基类
    /// </summary>
    public abstract class PDDBase
    {
        public abstract string Code { get; }
        public abstract string Name { get; }
        public abstract string WpCode { get; }
        public abstract string CpCode { get; }
        public abstract string GetReportFile();
        public abstract ExpressMessage ReBuildForm(ExpressMessage form);

        /// <summary>
        /// 快运公司（走拼多多快运面单对话框）
        /// </summary>
        public virtual bool IsLogistics
        {
            // Ordinary express carriers keep this default of false.
            get { return false; }
        }

        /// <summary>
        /// Per-instance cache of the settings object stored under Code. SetDefaultServiceType
        /// mutates it in place and relies on this being the same object.
        /// </summary>
        private JsonObject options;
        /// <summary>
        /// Null until the flag has been read successfully. A missing key or a failed read keeps it
        /// null, so the JSON is parsed again on the next read.
        /// </summary>
        private bool? uniformIdentity;

        // 用户设置优先，为空时取系统设置
        private static string OptionJson()
        {
            string json = UserSetting.PDDELogisticsOption;
            if (string.IsNullOrEmpty(json))
            {
                json = AppCache.GetSystemSettingValue("PDDELogisticsOption", string.Empty);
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
                // Once an object is found for Code it is cached and the JSON is not read again. If
                // there is no such entry, or the entry is not an object, the result is null and
                // each read parses the string again.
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
        /// 统一使用其他店铺（或"无店:"授权）的面单账号；DlgELogisticsPDD 保存
        /// UniformIdentity、OtherShop，无店时还有 SessionKey、OwnerId
        /// </summary>
        public bool UniformIdentity
        {
            get
            {
                // The first read that finds the flag true also sets UniformIdentityOtherShop,
                // NoShopAccessToken and NoShopId. Those properties are empty until this getter has
                // run.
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
                                // Only true or false, in any letter case, parse. Other text
                                // throws, is logged below and yields false without caching.
                                uniformIdentity = bool.Parse(o["UniformIdentity"].ToString());
                                if (uniformIdentity.Value)
                                {
                                    if (o.Contains("OtherShop"))
                                    {
                                        UniformIdentityOtherShop = o["OtherShop"].ToString();
                                    }
                                    if (o.Contains("SessionKey"))
                                    {
                                        // Present only for the unbound-account case, so a
                                        // shop-to-shop setup leaves this null.
                                        NoShopAccessToken = o["SessionKey"].ToString();
                                    }
                                    if (o.Contains("OwnerId"))
                                    {
                                        // Kept as text, with no numeric parsing.
                                        NoShopId = o["OwnerId"].ToString();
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
        /// Null unless the UniformIdentity getter found OtherShop with the flag true, or it was set
        /// directly.
        /// </summary>
        public string UniformIdentityOtherShop { get; set; }

        public string NoShopAccessToken { get; set; }

        public string NoShopId { get; set; }

        public string DefaultServiceType
        {
            get
            {
                // Falls back to STANDARD_EXPRESS when this carrier has no options or they lack the
                // key.
                if (Options != null && Options.Contains("DefaultServiceType"))
                {
                    return Options["DefaultServiceType"].ToString();
                }
                return "STANDARD_EXPRESS";
            }
        }

        /// <summary>
        /// 把本快递公司的默认服务类型合并进整个设置 JSON 并保存为用户设置
        /// </summary>
        public void SetDefaultServiceType(string type)
        {
            // Creates the options object when none exists yet, so the first call for a carrier
            // adds a new entry under Code.
            if (Options == null)
            {
                Options = new JsonObject();
            }
            Options.Put("DefaultServiceType", type);
            JsonObject o = new JsonObject();
            // Example with Code SF: settings {"YTO":{"DefaultServiceType":"A"}} and type "B" are
            // saved as {"YTO":{"DefaultServiceType":"A"},"SF":{"DefaultServiceType":"B"}}. If this
            // fails, the in-memory Options keeps the new value but nothing is saved.
            try
            {
                string json = OptionJson();
                if (!string.IsNullOrEmpty(json))
                {
                    o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                }
                o.Put(Code, Options);
                UserSetting.PDDELogisticsOption = o.ToString();
                UserSetting.SaveSettingValue("PDDELogisticsOption", UserSetting.PDDELogisticsOption);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// 按快递公司编码（也认菜鸟编码和分销商编码）取得打印器，未知编码返回 null
        /// </summary>
        public static PDDBase CreateInstance(string code)
        {
            // Matching is exact and case-sensitive. Unknown codes and null return null, so callers
            // must check the result.
            switch (code)
            {
                case "ZTO":
                    return new PDDZTO();
                case "YTO":
                    return new PDDYTO();
                case "STO":
                    return new PDDSTO();
                case "SF":
                    return new PDDSF();
                case "HTKY":
                    return new PDDHTKY();
                case "EYB":
                    return new PDDEYB();
                case "POSTB":
                    return new PDDPOSTB();
                case "ZJS":
                    return new PDDZJS();
                case "YUNDA":
                    return new PDDYUNDA();
                case "GTO":
                    return new PDDGTO();
                case "TTKDEX":
                    return new PDDTTKDEX();
                case "JDKD":
                    return new PDDJDKD();
                case "XFWL":
                    return new PDDXFWL();
                // BESTQJT selects PDDBSKY.
                case "BESTQJT":
                    return new PDDBSKY();
                // LB and JTSD share one printer, while LBEX has its own.
                case "LB":
                case "JTSD":
                    return new PDDJTSD();
                case "LBEX":
                    return new PDDLBEX();
                case "DISTRIBUTOR_12017865":
                case "CN7000001000869":
                    return new PDDAneKY();
                case "KYSY":
                case "DISTRIBUTOR_13211725":
                case "CN7000001003751":
                    return new PDDKYSY();
                case "JIUYE":
                case "DISTRIBUTOR_13323734":
                case "2383545689_32":
                    return new PDDJIUYE();
                case "2744832184_543":
                    return new PDDYMDD();
                case "CP468398":
                case "DISTRIBUTOR_13469985":
                    return new PDDYTCND();
                case "CN7000001021040":
                case "DISTRIBUTOR_13421750":
                    return new PDDYUNDAKY();
                case "3108002701_1011":
                case "DISTRIBUTOR_13222803":
                    return new PDDZTOKY();
                case "CP471906":
                case "DISTRIBUTOR_13484485":
                    return new PDDSXJD();
                case "CN7000001009020":
                case "DISTRIBUTOR_13327526":
                    return new PDDDBKY();
                default:
                    return null;
            }
        }
    }
}
