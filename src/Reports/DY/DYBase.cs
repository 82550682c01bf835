/*
 * Reads and writes per-carrier print options and builds the carrier subclass that supplies codes,
 * names, report file, service lists and form changes. All options live in one JSON object in the
 * DYELogisticsOption setting; the user value is used first, and the system value whenever it is
 * empty. Options keeps the sub-object stored under Code, DefaultServiceType reads from it, and
 * SetDefaultServiceType writes it back into the whole JSON. UniformIdentity reads top-level keys
 * and, when true, fills UniformIdentityOtherShop, NoShopAccessToken and ShopId as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public abstract class DYBase
    {
        /// <summary>
        /// Code is also the key of this carrier's entry in the options JSON.
        /// </summary>
        public abstract string Code { get; }
        public abstract string Name { get; }
        public abstract string WpCode { get; }
        public abstract string CpCode { get; }
        public abstract string GetReportFile();
        public abstract Dictionary<string, string> ServiceTypes { get; }
        public abstract List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos { get; }
        public abstract ExpressMessage ReBuildForm(ExpressMessage form);

        /// <summary>
        /// Cached carrier sub-object; stays null until the JSON holds an object under Code or a
        /// value is assigned.
        /// </summary>
        private JsonObject options;
        /// <summary>
        /// Null means not yet known; it is only set once the JSON contains UniformIdentity, so
        /// every other outcome leads to a fresh read on the next access.
        /// </summary>
        private bool? uniformIdentity = null;
        public JsonObject Options
        {
            get
            {
                string json = UserSetting.DYELogisticsOption;
                if (string.IsNullOrEmpty(json))
                {
                    json = AppCache.GetSystemSettingValue("DYELogisticsOption", string.Empty);
                }
                // The settings string is read on every access but parsed only while nothing is
                // cached, so once options holds an object, later changes to the stored string are
                // not seen here.
                if (options == null && !string.IsNullOrEmpty(json))
                {
                    JsonObject o = new JsonObject();
                    try
                    {
                        o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                        // Example: with {"A":{"DefaultServiceType":"X"}} and Code "A", options
                        // becomes the inner object; for any other Code it stays null and the
                        // string is parsed again next time.
                        if (o.Contains(Code))
                        {
                            options = o[Code] as JsonObject;
                        }
                    }
                    catch (Exception e)
                    {
                        // Malformed JSON is only logged, and the getter returns null.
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

        public bool UniformIdentity
        {
            get
            {
                if (uniformIdentity == null)
                {
                    string json = UserSetting.DYELogisticsOption;
                    if (string.IsNullOrEmpty(json))
                    {
                        json = AppCache.GetSystemSettingValue("DYELogisticsOption", string.Empty);
                    }
                    if (!string.IsNullOrEmpty(json))
                    {
                        JsonObject o = new JsonObject();
                        try
                        {
                            o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                            if (o.Contains("UniformIdentity"))
                            {
                                // bool.Parse accepts only true or false text, in any case; any
                                // other value throws into the catch and this call returns false.
                                uniformIdentity = bool.Parse(o["UniformIdentity"].ToString());
                                if (uniformIdentity.Value)
                                {
                                    if (o.Contains("OtherShop"))
                                    {
                                        UniformIdentityOtherShop = o["OtherShop"].ToString();
                                    }
                                    if (o.Contains("SessionKey"))
                                    {
                                        NoShopAccessToken = o["SessionKey"].ToString();
                                    }
                                    if (o.Contains("OwnerId"))
                                    {
                                        // A non-numeric OwnerId throws into the catch after the
                                        // flag is already cached, so this call returns false while
                                        // later reads return the cached true.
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
                    // Reached when no settings string exists, the key is absent or parsing failed;
                    // nothing is cached, so the next read tries again.
                    return false;
                }
                return uniformIdentity.Value;
            }
        }

        /// <summary>
        /// These three values are filled only when UniformIdentity is first read and is true, so
        /// read UniformIdentity before relying on them; ShopId stays 0 otherwise.
        /// </summary>
        private string uniformIdentityOtherShop;
        public string UniformIdentityOtherShop
        {
            get
            {
                return uniformIdentityOtherShop;
            }
            set
            {
                uniformIdentityOtherShop = value;
            }
        }

        private string noShopAccessToken;
        public string NoShopAccessToken
        {
            get
            {
                return noShopAccessToken;
            }
            set
            {
                noShopAccessToken = value;
            }
        }

        private long shopId;
        public long ShopId
        {
            get
            {
                return shopId;
            }
            set
            {
                shopId = value;
            }
        }
        /// <summary>
        /// STANDARD_EXPRESS is the fallback both when this carrier has no options and when the key
        /// is missing.
        /// </summary>
        public string DefaultServiceType
        {
            get
            {
                if (Options != null)
                {
                    if (Options.Contains("DefaultServiceType"))
                    {
                        return Options["DefaultServiceType"].ToString();
                    }
                    return "STANDARD_EXPRESS";
                }
                else
                {
                    return "STANDARD_EXPRESS";
                }
            }
        }

        public void SetDefaultServiceType(string type)
        {
            // Reading Options here may first load the stored entry, so keys already saved for this
            // carrier are kept.
            if (Options == null)
            {
                Options = new JsonObject();
            }
            Options.Put("DefaultServiceType", type);
            // The whole JSON is parsed again so that other carriers' entries and top-level keys
            // such as UniformIdentity are kept when it is rewritten.
            JsonObject o = new JsonObject();
            try
            {
                string json = UserSetting.DYELogisticsOption;
                if (string.IsNullOrEmpty(json))
                {
                    json = AppCache.GetSystemSettingValue("DYELogisticsOption", string.Empty);
                }
                // When the user setting is empty the system setting is the base, so saving copies
                // its content into the user setting.
                if (!string.IsNullOrEmpty(json))
                {
                    o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                }
                // Example: saving type X for Code A turns {"B":{}} into
                // {"B":{},"A":{"DefaultServiceType":"X"}}.
                o.Put(Code, Options);
                UserSetting.DYELogisticsOption = o.ToString();
                // The new string is both kept in UserSetting.DYELogisticsOption and saved; an
                // exception is only logged, and the in-memory Options has already changed.
                UserSetting.SaveSettingValue("DYELogisticsOption", UserSetting.DYELogisticsOption);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Matching is exact and case-sensitive, and several codes share one subclass (LB, LBEX and
        /// JTSD all give DYJTSD); any unlisted code, including null, returns null.
        /// </summary>
        public static DYBase CreateInstance(string code)
        {
            switch (code)
            {
                case "ZTO":
                    return new DYZTO();
                case "YTO":
                    return new DYYTO();
                case "STO":
                    return new DYSTO();
                case "HTKY":
                    return new DYHTKY();
                case "EMS":
                    return new DYEMS();
                case "EYB":
                    return new DYEYB();
                case "UC":
                    return new DYUC();
                case "POSTB":
                    return new DYPOSTB();
                case "ZJS":
                    return new DYZJS();
                case "SF":
                    return new DYSF();
                case "YUNDA":
                    return new DYYUNDA();
                case "DBKD":
                    return new DYDBKD();
                case "LB":
                case "LBEX":
                case "JTSD":
                    return new DYJTSD();
                case "Ane56":
                case "DISTRIBUTOR_12017865":
                    return new DYAne56();
                case "JDKD":
                    return new DYJDKD();
                case "JIUYE":
                case "DISTRIBUTOR_13323734":
                case "2383545689_32":
                    return new DYJIUYE();
                case "KYSY":
                case "DISTRIBUTOR_13211725":
                    return new DYKYSY();
                case "FWSY":
                    return new DYFWSY();
                case "2744832184_543":
                    return new DYYMDD();
                case "ZYKD":
                    return new DYZYKD();
                case "CP570969":
                case "DISTRIBUTOR_13503931":
                    return new DYDN();
                case "CP449455":
                case "DISTRIBUTOR_13462882":
                    return new DYJGSD();
                case "LE43020550":
                case "DISTRIBUTOR_31595153":
                    return new DYBNSY();
                default:
                    return null;
            }
        }
    }
}
