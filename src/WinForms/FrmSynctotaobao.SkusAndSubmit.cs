/*
 * Matches local stock records to SKUs on the connected stores, pushes stock quantities to them,
 * and drives the shop list and search controls of the sync form. SKUs are picked in one of two
 * modes: an exact outer-code match, or a fuzzy match where each SKU's property text is split into
 * value tokens and checked against the spec string by DlgTakeOutTo.FuzzyMatchProperties. Each
 * Submit method sends one stock update and returns null on success or an error text; the PDD
 * variant returns a per-item report instead. A background worker decides which shops are
 * distribution shops and records them in the comma-terminated FenxiaoNicks and UnfenxiaoNicks
 * settings. Its completion handler then adds a checkbox and a column for each eligible shop, and
 * the RequestFenxiaoProducts methods check UnfenxiaoNicks before calling the API and cache what
 * they get in AppCache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using jdsdk = Jd.Api;
using topsdk = Top.Api;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Components;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSynctotaobao : Form
    {

        #region Promotion
        /// <summary>
        /// Returns true only when the key is cached and its stored value, read as DateTime ticks,
        /// is no more than one hour old. For example, a key stored at 10:00 and checked at 11:30 is
        /// older than Now minus 3600 seconds, so it counts as not present.
        /// </summary>
        public static bool IsPromotionId(string key)
        {
            // The cache is created lazily on the first lookup, so the first call for any key
            // always returns false.
            if (promotionIdCache == null)
            {
                promotionIdCache = new MessageIdCache();
            }

            if (promotionIdCache.ContainsKey(key))
            {
                // 1小时过期
                if (promotionIdCache.Get(key) < DateTime.Now.AddSeconds(-3600).Ticks)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores val under key; IsPromotionId compares val with DateTime ticks, so callers pass a
        /// tick count such as DateTime.Now.Ticks.
        /// </summary>
        public static void AddPromotionIdCache(string key, long val)
        {
            promotionIdCache.Add(key, val);
        }
        #endregion

        #region align with taobao store
        /// <summary>
        /// Sends an upshelf request for item numIid with the given quantity. topAppData holds the
        /// three values the TopClient constructor takes, in index order 0, 1, 2. Returns false when
        /// no response arrives or the response is an error, and true otherwise.
        /// </summary>
        public static bool RequestAutoUpdate(string[] topAppData, long numIid, long num)
        {
            topsdk.Request.AlibabaItemOperateUpshelfRequest req = new topsdk.Request.AlibabaItemOperateUpshelfRequest();
            req.ItemId = numIid;
            req.Quantity = num;
            TopClient client = new TopClient(topAppData[0], topAppData[1], topAppData[2]);

            topsdk.Response.AlibabaItemOperateUpshelfResponse response = client.Request<topsdk.Response.AlibabaItemOperateUpshelfResponse>(req);
            if (response != null)
            {
                if (response.IsError)
                {
                    // Only the sub error code and message are logged; the caller just gets false.
                    Utility.WriteLine(string.Format("AlibabaItemOperateUpshelfResponse fail[Numiid={0}\tError={1},{2}]", numIid, response.SubErrCode, response.SubErrMsg));
                    return false;
                }
            }
            else { return false; }
            return true;
        }


        #endregion
        #region static Taobao
        /// <summary>
        /// Picks the item's SKUs that correspond to specProps. In skuMode a SKU matches when its
        /// OuterId equals specProps exactly. Otherwise its PropertiesName is turned into "=value,"
        /// tokens and fuzzy-matched. Returns null when the item has no SKU list, and a list that
        /// may be empty otherwise.
        /// </summary>
        private static List<topsdk.Domain.Sku> GetTaobaoItemSkus(topsdk.Domain.Item item, string specProps, bool skuMode)
        {
            List<topsdk.Domain.Sku> skus = item.Skus;
            if (skus == null)
            {
                return null;
            }
            List<topsdk.Domain.Sku> selectedSkus = new List<topsdk.Domain.Sku>();
            bool ok;
            foreach (topsdk.Domain.Sku s in skus)
            {
                ok = false;
                // SKUs whose status is "delete" are never selected, in either mode.
                if (!"delete".Equals(s.Status))
                {
                    if (skuMode)
                    {
                        if (s.OuterId != null && s.OuterId.Equals(specProps))
                        {
                            ok = true;
                        }
                    }
                    else
                    {
                        // SKUs with no property text are rejected in property mode, because ok
                        // stays false.
                        if (!string.IsNullOrEmpty(s.PropertiesName))
                        {
                            ok = true;
                            List<string> propertyValues = new List<string>();
                            string[] pairs = s.PropertiesName.Split(new char[] { ';' });
                            foreach (string pair in pairs)
                            {
                                string[] keyvalue = pair.Split(new char[] { ':' });
                                // Each pair must have exactly four colon-separated parts, with the
                                // displayed value in the fourth. For "a:b:Color:Black" the token
                                // becomes "=Black,". A pair with any other shape rejects the whole
                                // SKU.
                                if (keyvalue.Length == 4)
                                {
                                    string propValue = keyvalue[3];

                                    // A seller alias overrides the standard value. The regex looks
                                    // for "a:b:" in PropertyAlias and captures the text up to the
                                    // next ';'. With an alias string "a:b:Jet" the token becomes
                                    // "=Jet," instead of "=Black,".
                                    if (item.PropertyAlias != null)
                                    {
                                        Regex r = new Regex(keyvalue[0] + ":" + keyvalue[1] + @":([^;$]+)");
                                        System.Text.RegularExpressions.Match m = r.Match(item.PropertyAlias);
                                        if (m.Success)
                                        {
                                            propValue = m.Groups[1].Value;
                                        }
                                    }
                                    propertyValues.Add("=" + FrmImportTaobao.escapeProps(propValue.Trim()) + ",");
                                }
                                else
                                {
                                    ok = false;
                                    break;
                                }
                            }
                            if (ok)
                            {
                                // A trailing comma is appended to specProps so its last value ends
                                // in ',' just like each token, for example "Color=Black" becomes
                                // "Color=Black,".
                                ok = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", propertyValues);
                            }
                        }
                    }
                    if (ok)
                    {
                        selectedSkus.Add(s);
                    }
                }
            }
            return selectedSkus;
        }

        #endregion
        #region static Yi Zhi
        /// <summary>
        /// Same selection rules as GetTaobaoItemSkus, with two differences: no SKU is skipped
        /// because of its status, and PropertiesName is read as a JSON object whose member values
        /// become the "=value," tokens.
        /// </summary>
        private static List<topsdk.Domain.Sku> GetYZItemSkus(topsdk.Domain.Item item, string specProps, bool skuMode)
        {
            List<topsdk.Domain.Sku> skus = item.Skus;
            if (skus == null)
            {
                return null;
            }
            List<topsdk.Domain.Sku> selectedSkus = new List<topsdk.Domain.Sku>();
            bool ok;
            foreach (topsdk.Domain.Sku s in skus)
            {
                ok = false;

                if (skuMode)
                {
                    if (s.OuterId != null && s.OuterId.Equals(specProps))
                    {
                        ok = true;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(s.PropertiesName))
                    {
                        ok = true;
                        List<string> propertyValues = new List<string>();
                        Jayrock.Json.JsonObject jo = new Jayrock.Json.JsonObject();
                        try
                        {
                            // Parses the property text with Jayrock. Each member name is visited
                            // in order and its value, trimmed and escaped, becomes one token.
                            jo.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(s.PropertiesName)));
                            foreach (string key in jo.Names)
                            {
                                propertyValues.Add("=" + FrmImportYZ.escapeProps(jo[key].ToString().Trim()) + ",");
                            }
                        }
                        catch (Exception exp)
                        {
                            Utility.WriteLine(exp.ToString());
                            ok = false;
                        }
                        if (ok)
                        {
                            ok = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", propertyValues);
                        }
                    }
                }
                if (ok)
                {
                    selectedSkus.Add(s);
                }
            }
            return selectedSkus;
        }

        #endregion
        #region static FanXiao
        /// <summary>
        /// Looks up distribution products by outer id. Nicks already listed in UnfenxiaoNicks get
        /// null without any request. Successful answers are cached under a key built from the type
        /// name, nick and outer id, and empty answers are cached as null, so a cached miss also
        /// returns null without a new request. Error answers are not cached.
        /// </summary>
        public static List<topsdk.Domain.FenxiaoProduct> RequestFenxiaoProducts(string[] topAppData, string nick, string outerId)
        {
            // UnfenxiaoNicks is a comma-terminated list such as "shopA,shopB,", so the search
            // includes the trailing comma.
            if (UserSetting.UnfenxiaoNicks.IndexOf(nick + ",") >= 0)
            {
                return null;
            }
            string cacheKey = String.Format("{0}:Nick={1},OuterId={2}", typeof(topsdk.Domain.FenxiaoProduct).ToString(), nick, outerId);
            List<topsdk.Domain.FenxiaoProduct> products = null;
            if (AppCache.Exist(cacheKey))
            {
                products = AppCache.Get(cacheKey) as List<topsdk.Domain.FenxiaoProduct>;
            }
            else
            {
                topsdk.Request.FenxiaoProductsGetRequest req = new topsdk.Request.FenxiaoProductsGetRequest();
                // Only the product id and the SKU name, outer id and properties are requested,
                // which is all GetFenxiaoSkus and the submit methods read.
                req.Fields = "pid,skus.name,skus.outer_id,skus.properties";
                req.OuterId = outerId;

                TopClient client = new TopClient(topAppData[0], topAppData[1], topAppData[2]);

                topsdk.Response.FenxiaoProductsGetResponse response = client.Request<topsdk.Response.FenxiaoProductsGetResponse>(req);
                if (response != null)
                {
                    if (!response.IsError)
                    {
                        if (response.Products != null && response.Products.Count > 0)
                        {
                            products = response.Products;
                            AppCache.Add(cacheKey, products);
                        }
                        else
                        {
                            // Caching null for an empty result stops repeated calls for an outer
                            // id that has no products.
                            AppCache.Add(cacheKey, null);
                        }
                    }
                    else
                    {

                        Utility.WriteLine(string.Format("RequestFenxiaoProduct fail[Nick={0}\tOuterId={1}\t Error={2},{3}]",
                            nick, outerId, response.SubErrCode, response.SubErrMsg));
                        // fix error : isv.invalid-parameter:user_id_num
                        if ("isv.invalid-parameter:user_id_num".Equals(response.SubErrCode))
                        {
                            UserSetting.UnfenxiaoNicks = UserSetting.UnfenxiaoNicks + nick + ",";
                            UserSetting.SaveSettingValue("UnfenxiaoNicks", UserSetting.UnfenxiaoNicks);
                        }
                    }
                }
            }
            return products;
        }

        /// <summary>
        /// Same flow as RequestFenxiaoProducts, but the search uses the SKU number with IsAuthz set
        /// to "yes". The cache key uses "skuNumber=" instead of "OuterId=", so results from the two
        /// lookups stay apart.
        /// </summary>
        public static List<topsdk.Domain.FenxiaoProduct> RequestFenxiaoProductsBySkuId(string[] topAppData, string nick, string outerSkuId)
        {
            if (UserSetting.UnfenxiaoNicks.IndexOf(nick + ",") >= 0)
            {
                return null;
            }
            string cacheKey = String.Format("{0}:Nick={1},skuNumber={2}", typeof(topsdk.Domain.FenxiaoProduct).ToString(), nick, outerSkuId);
            List<topsdk.Domain.FenxiaoProduct> products = null;
            if (AppCache.Exist(cacheKey))
            {
                products = AppCache.Get(cacheKey) as List<topsdk.Domain.FenxiaoProduct>;
            }
            else
            {
                topsdk.Request.FenxiaoProductsGetRequest req = new topsdk.Request.FenxiaoProductsGetRequest();
                req.Fields = "pid,skus.name,skus.outer_id,skus.properties";
                req.SkuNumber = outerSkuId;
                req.IsAuthz = "yes";
                TopClient client = new TopClient(topAppData[0], topAppData[1], topAppData[2]);

                topsdk.Response.FenxiaoProductsGetResponse response = client.Request<topsdk.Response.FenxiaoProductsGetResponse>(req);
                if (response != null)
                {
                    if (!response.IsError)
                    {
                        if (response.Products != null && response.Products.Count > 0)
                        {
                            products = response.Products;
                            AppCache.Add(cacheKey, products);
                        }
                        else
                        {
                            AppCache.Add(cacheKey, null);
                        }
                    }
                    else
                    {

                        Utility.WriteLine(string.Format("RequestFenxiaoProduct fail[Nick={0}\tskuNumber={1}\t Error={2},{3}]",
                            nick, outerSkuId, response.SubErrCode, response.SubErrMsg));
                        // fix error : isv.invalid-parameter:user_id_num
                        if ("isv.invalid-parameter:user_id_num".Equals(response.SubErrCode))
                        {
                            UserSetting.UnfenxiaoNicks = UserSetting.UnfenxiaoNicks + nick + ",";
                            UserSetting.SaveSettingValue("UnfenxiaoNicks", UserSetting.UnfenxiaoNicks);
                        }
                    }
                }
            }
            return products;
        }

        /// <summary>
        /// Selects the distribution product's SKUs that match specProps. skuMode needs an exact,
        /// non-empty OuterId match. Otherwise the SKU name is parsed in one of two styles:
        /// full-width "key：value，key：value" or ASCII "key:value;key:value". Returns null when the
        /// product has no SKU list.
        /// </summary>
        private static List<topsdk.Domain.FenxiaoSku> GetFenxiaoSkus(topsdk.Domain.FenxiaoProduct product, string specProps, bool skuMode)
        {
            if (product.Skus == null)
            {
                return null;
            }
            List<topsdk.Domain.FenxiaoSku> selectedSkus = new List<topsdk.Domain.FenxiaoSku>();
            bool ok;
            foreach (topsdk.Domain.FenxiaoSku skus in product.Skus)
            {
                ok = false;
                if (skuMode)
                {
                    if (!string.IsNullOrEmpty(skus.OuterId) && skus.OuterId.Equals(specProps))
                    {
                        ok = true;
                    }
                }
                else
                {
                    ok = true;
                    List<string> propertyValues = new List<string>();
                    bool formatErr = false;
                    // The full-width style is chosen only when "：" appears after the first
                    // character; otherwise the ASCII branch parses the name.
                    if (skus.Name.IndexOf("：") > 0)
                    {
                        // Each "key：value" pair becomes an "=value," token so it can be compared
                        // with specProps in the same form.
                        string[] pairs = skus.Name.Split(new char[] { '，' });
                        foreach (string pair in pairs)
                        {
                            string[] keyvalue = pair.Split(new char[] { '：' });
                            if (keyvalue.Length == 2)
                            {
                                propertyValues.Add("=" + FrmImportTaobao.escapeProps(keyvalue[1]) + ",");
                            }
                            else
                            {
                                ok = false;
                                formatErr = true;
                                break;
                            }
                        }
                        if (ok)
                        {
                            ok = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", propertyValues);
                        }
                        // The reverse match runs only when the SKU name could not be parsed. A
                        // plain mismatch with a well-formed name stays rejected.
                        if (!ok)
                        {
                            if (formatErr)
                            {
                                // In the reverse direction specProps is split into "key=value"
                                // pairs, each value becomes a "：value，" token, and these are
                                // matched against the SKU name with a trailing "，". For
                                // "Color=Black" the token "：Black，" is looked for in
                                // "Color：Black，".
                                pairs = specProps.Split(new char[] { ',' });
                                propertyValues.Clear();
                                ok = true;
                                foreach (string pair in pairs)
                                {
                                    string[] keyvalue = pair.Split(new char[] { '=' });
                                    if (keyvalue.Length == 2)
                                    {
                                        propertyValues.Add("：" + FrmImportTaobao.escapeProps(keyvalue[1]) + "，");
                                    }
                                    else
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                                if (ok)
                                {
                                    ok = DlgTakeOutTo.FuzzyMatchProperties(skus.Name + "，", propertyValues);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The ASCII style is parsed the same way. Empty or blank pairs, such as
                        // the one after a trailing ';', are skipped instead of being treated as a
                        // format error.
                        string[] pairs = skus.Name.Split(new char[] { ';' });
                        foreach (string pair in pairs)
                        {
                            if (pair.Trim().Length > 0)
                            {
                                string[] keyvalue = pair.Split(new char[] { ':' });
                                if (keyvalue.Length == 2)
                                {
                                    propertyValues.Add("=" + FrmImportTaobao.escapeProps(keyvalue[1]) + ",");
                                }
                                else
                                {
                                    ok = false;
                                    formatErr = true;
                                    break;
                                }
                            }
                        }
                        if (ok)
                        {
                            ok = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", propertyValues);
                        }
                        if (!ok)
                        {
                            if (formatErr)
                            {
                                pairs = specProps.Split(new char[] { ',' });
                                propertyValues.Clear();
                                ok = true;
                                foreach (string pair in pairs)
                                {
                                    string[] keyvalue = pair.Split(new char[] { '=' });
                                    if (keyvalue.Length == 2)
                                    {
                                        // Reverse tokens use ":value;" here, and the SKU name gets
                                        // a trailing ';' so its last value can match as well.
                                        propertyValues.Add(":" + FrmImportTaobao.escapeProps(keyvalue[1]) + ";");
                                    }
                                    else
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                                if (ok)
                                {
                                    ok = DlgTakeOutTo.FuzzyMatchProperties(skus.Name + ";", propertyValues);
                                }
                            }
                        }
                    }
                }
                if (ok)
                {
                    selectedSkus.Add(skus);
                }
            }
            return selectedSkus;
        }

        /// <summary>
        /// Sets the stock of a whole distribution product. The quantity is truncated toward zero,
        /// so 3.7 becomes 3. When autoOnsale is on and the quantity is positive, the product is
        /// also put on sale. Returns null on success, the sub error message on an API error, and a
        /// "network busy, try again later" text when no response arrives.
        /// </summary>
        private static string SubmitFXProductStockNum(string[] topAppData, long pid, double quantity)
        {
            string ret = null;
            topsdk.Request.FenxiaoProductUpdateRequest req = new topsdk.Request.FenxiaoProductUpdateRequest();
            req.Pid = pid;
            req.Quantity = (long)quantity;

            if (autoOnsale && quantity > 0)
            {
                req.Status = "up";
            }

            TopClient client = new TopClient(topAppData[0], topAppData[1], topAppData[2]);

            topsdk.Response.FenxiaoProductUpdateResponse response = client.Request<topsdk.Response.FenxiaoProductUpdateResponse>(req);
            if (response != null)
            {
                if (response.IsError)
                {
                    ret = response.SubErrMsg;
                    Utility.WriteLine(string.Format("FenxiaoProductUpdateResponse Error[pid={0}\tMessage={1};{2};{3};{4}]",
                        pid, response.ErrCode, response.SubErrCode, response.ErrMsg, response.SubErrMsg));
                }
                else
                {
                    Utility.WriteLine(string.Format("FenxiaoProductUpdateResponse success [pid:{0}\tquantity={1}]",
                       pid, req.Quantity));
                }
            }
            else
            {
                ret = "网络繁忙，稍后再试";
            }
            return ret;
        }


        /// <summary>
        /// Overload that sets the stock of one SKU of a distribution product, chosen by its
        /// properties string. It never changes the product's sale status. Results follow the same
        /// scheme: null, the sub error message, or the network-busy text.
        /// </summary>
        private static string SubmitFXProductStockNum(string[] topAppData, long pid, string properties, double quantity)
        {
            string ret = null;
            topsdk.Request.FenxiaoProductSkuUpdateRequest req = new topsdk.Request.FenxiaoProductSkuUpdateRequest();
            req.ProductId = pid;
            req.Properties = properties;
            req.Quantity = (long)quantity;

            TopClient client = new TopClient(topAppData[0], topAppData[1], topAppData[2]);

            topsdk.Response.FenxiaoProductSkuUpdateResponse response = client.Request<topsdk.Response.FenxiaoProductSkuUpdateResponse>(req);
            if (response != null)
            {
                if (response.IsError)
                {
                    ret = response.SubErrMsg;
                    Utility.WriteLine(string.Format("FenxiaoProductSkuUpdateResponse Error[pid={0}\tproperties:{1}\tMessage={2};{3};{4};{5}]",
                        pid, properties, response.ErrCode, response.SubErrCode, response.ErrMsg, response.SubErrMsg));
                }
                else
                {
                    Utility.WriteLine(string.Format("FenxiaoProductSkuUpdateResponse success [pid:{0}\tproperties:{1}\tquantity={2}]",
                       pid, properties, req.Quantity));
                }
            }
            else
            {
                ret = "网络繁忙，稍后再试";
            }
            return ret;
        }

        #endregion
        #region static JD
        /// <summary>
        /// Sets JD stock for the SKU whose outer id is skuCode, with the quantity truncated to a
        /// whole number and sent as a string. Returns null on success, the sub error message on
        /// failure, or the network-busy text when no response arrives.
        /// </summary>
        private static string SubmitJDStockNum(string sessionKey, string skuCode, double quantity)
        {
            string ret = null;

            JdClient jdClient = new JdClient(sessionKey);

            jdsdk.Request.SkuStockUpdateRequest sr = new jdsdk.Request.SkuStockUpdateRequest();
            sr.outerId = skuCode;
            sr.quantity = ((long)quantity).ToString();

            jdsdk.Response.SkuStockUpdateResponse response = jdClient.Request<jdsdk.Response.SkuStockUpdateResponse>(sr);
            if (response != null)
            {
                if (response.IsError)
                {
                    ret = response.SubErrMsg;
                    // The message saying the external id does not exist is replaced with a shorter
                    // "code does not match" text for display.
                    if ("外部id不存在".Equals(ret))
                    {
                        ret = "编码不匹配";
                    }
                    Utility.WriteLine(string.Format("JDSkuStockUpdateResponse Error[skuCode={0}\tquantity:{1}\tMessage={2};{3};{4};{5}]",
                        skuCode, sr.quantity, response.ErrCode, response.SubErrCode, response.ErrMsg, response.SubErrMsg));
                }
                else
                {
                    Utility.WriteLine(string.Format("JDSkuStockUpdateResponse success [skuCode:{0}\tquantity:{1}]",
                       skuCode, sr.quantity));
                }
            }
            else
            {
                ret = "网络繁忙，稍后再试";
            }
            return ret;
        }

        /// <summary>
        /// Overload that updates JD stock by numeric SKU id instead of outer id. Error messages are
        /// returned as received, with no mapping.
        /// </summary>
        private static string SubmitJDStockNum(string sessionKey, long skuId, double quantity)
        {
            string ret = null;

            JdClient jdClient = new JdClient(sessionKey);

            jdsdk.Request.SkuStockUpdateRequest sr = new jdsdk.Request.SkuStockUpdateRequest();
            sr.skuId = skuId.ToString();
            sr.quantity = ((long)quantity).ToString();

            jdsdk.Response.SkuStockUpdateResponse response = jdClient.Request<jdsdk.Response.SkuStockUpdateResponse>(sr);
            if (response != null)
            {
                if (response.IsError)
                {
                    ret = response.SubErrMsg;
                    Utility.WriteLine(string.Format("JDSkuStockUpdateResponse Error[skuCode={0}\tquantity:{1}\tMessage={2};{3};{4};{5}]",
                        skuId, sr.quantity, response.ErrCode, response.SubErrCode, response.ErrMsg, response.SubErrMsg));
                }
                else
                {
                    Utility.WriteLine(string.Format("JDSkuStockUpdateResponse success [skuCode:{0}\tquantity:{1}]",
                       skuId, sr.quantity));
                }
            }
            else
            {
                ret = "网络繁忙，稍后再试";
            }
            return ret;

        }
        #endregion
        #region static PD

        /// <summary>
        /// Pushes a quantity to every item in items and builds a report with one entry per item,
        /// each ending in ';', for example "成功,当前库存:5;" or "同步失败:…;". An empty list gives a single
        /// failure entry saying no item was found for the code.
        /// </summary>
        private static string SubmitPDDStockNum(string sessionKey, List<topsdk.Domain.Item> items, string outerId, string skuCode, double quantity)
        {
            StringBuilder report = new StringBuilder();
            if (items.Count > 0)
            {

                long vNum;

                foreach (topsdk.Domain.Item it in items)
                {
                    // Negative quantities are sent as zero and fractions are truncated: -2 becomes
                    // 0 and 5.9 becomes 5.
                    vNum = quantity <= 0 ? 0 : (long)quantity;
                    string err = null;
                    // The SKU code is preferred; the item's outer id is used only when skuCode is
                    // null or empty.
                    List<topsdk.Domain.Sku> matchSkus = FindSkuWithSkuCode(it, string.IsNullOrEmpty(skuCode) ? outerId : skuCode);
                    if (matchSkus == null || matchSkus.Count <= 0)
                    {
                        err = "SKU编码不匹配";

                    }
                    else
                    {
                        foreach (topsdk.Domain.Sku sku in matchSkus)
                        {
                            // Every SKU whose outer id matches is updated. The first error stops
                            // the remaining SKUs of this item, and the item is reported as failed
                            // with that error.
                            err = PinDuoDuoUtil.UpdateQuantity(sessionKey, it.NumIid, null, sku.SkuId, vNum);
                            if (err != null)
                            {
                                break;
                            }
                        }
                    }
                    if (err == null)
                    {
                        report.Append("成功,当前库存:" + vNum);
                    }
                    else
                    {
                        report.Append("同步失败:" + err);
                    }
                    report.Append(";");
                }


            }
            else
            {
                report.Append("同步失败:未找到该编码的宝贝");
            }
            return report.ToString();

        }

        /// <summary>
        /// Returns the SKUs whose OuterId equals skuCode exactly, with case counted. The result is
        /// an empty list, never null, when nothing matches or the item has no SKUs.
        /// </summary>
        private static List<topsdk.Domain.Sku> FindSkuWithSkuCode(topsdk.Domain.Item item, string skuCode)
        {
            List<topsdk.Domain.Sku> matchSkus = new List<topsdk.Domain.Sku>();
            if (item.Skus != null && item.Skus.Count > 0)
            {
                foreach (topsdk.Domain.Sku sku in item.Skus)
                {
                    if (skuCode.Equals(sku.OuterId))
                    {
                        matchSkus.Add(sku);
                    }
                }
            }
            return matchSkus;
        }

        /// <summary>
        /// Starts the distribution-shop check on a background worker. The DoWork handler makes the
        /// API calls off the UI thread, and the completed handler updates the shop panel.
        /// </summary>
        private void CheckFenxiaoNicks(List<TaobaoStatus> uncheckFenxiaoShops)
        {
            BackgroundWorker requestCheckFenxiaoNicksWorker = new BackgroundWorker();
            requestCheckFenxiaoNicksWorker.DoWork += new DoWorkEventHandler(requestCheckFenxiaoNicksWorker_DoWork);
            requestCheckFenxiaoNicksWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCheckFenxiaoNicksWorker_RunWorkerCompleted);
            requestCheckFenxiaoNicksWorker.RunWorkerAsync(uncheckFenxiaoShops);
        }
        private void requestCheckFenxiaoNicksWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<TaobaoStatus> nicks = e.Argument as List<TaobaoStatus>;
            // One request object asking only for pid with page size 1 is shared by every shop; any
            // successful answer is enough to show the shop has distribution access.
            topsdk.Request.FenxiaoProductsGetRequest req = new topsdk.Request.FenxiaoProductsGetRequest();
            req.Fields = "pid";
            req.PageSize = 1L;
            foreach (TaobaoStatus status in nicks)
            {
                string[] topAppData = null;
                // A shop with its own app key longer than five characters after trimming uses its
                // own key and secret; otherwise the default app key and secret are used. The
                // shop's session key is used in both cases.
                if (status.AppKey.Trim().Length > 5)
                {
                    topAppData = new string[] { status.AppKey, status.AppSecret, status.SessionKey };
                }
                else
                {
                    topAppData = new string[] { Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, status.SessionKey };
                }
                // Shops whose session key is shorter than 10 characters are skipped and added to
                // neither list.
                if (topAppData[2].Length >= 10)
                {
                    TopClient client = new TopClient(topAppData[0], topAppData[1], topAppData[2]);

                    topsdk.Response.FenxiaoProductsGetResponse response = client.Request<topsdk.Response.FenxiaoProductsGetResponse>(req);
                    if (response != null)
                    {
                        if (!response.IsError)
                        {
                            // A successful answer appends the nick to FenxiaoNicks. When the
                            // shop's Fenxiao flag is "0", the server is also told it is a
                            // distribution shop now.
                            UserSetting.FenxiaoNicks = UserSetting.FenxiaoNicks + status.Nick + ",";
                            if ("0".Equals(status.Fenxiao))
                            {
                                UpdateFenxiao(status.Platform, status.UserId, true);
                            }
                        }
                        else
                        {
                            // fix error : isv.invalid-parameter:user_id_num
                            if ("isv.invalid-parameter:user_id_num".Equals(response.SubErrCode))
                            {
                                Utility.WriteLine(string.Format("{0} is not fenxiao shop", status.Nick));
                                UserSetting.UnfenxiaoNicks = UserSetting.UnfenxiaoNicks + status.Nick + ",";
                            }
                        }
                    }
                }
            }
            // Both lists are saved once, after every shop has been checked.
            UserSetting.SaveSettingValue("FenxiaoNicks", UserSetting.FenxiaoNicks);
            UserSetting.SaveSettingValue("UnfenxiaoNicks", UserSetting.UnfenxiaoNicks);
        }

        /// <summary>
        /// Posts a form to the HTTP server asking the SecurityService to record the shop's
        /// distribution flag: param1 is the platform, param2 the user id, and param3 "1" or "0".
        /// Returns the response text together with the HTTP status code.
        /// </summary>
        public static ResponseResult UpdateFenxiao(int platform, long userId, bool fenxiao)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "SecurityService");
            postValues.Add("action", "UpdateFenxiao");
            postValues.Add("param1", platform + "");
            postValues.Add("param2", userId + "");
            postValues.Add("param3", fenxiao ? "1" : "0");
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), postValues);
            result.Status = wc.StatusCode;
            wc = null;
            return result;
        }
        /// <summary>
        /// The form may have been closed while the worker ran; its controls are not touched once it
        /// is disposed.
        /// </summary>
        private void requestCheckFenxiaoNicksWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            AppendFenXiaoShops();
        }

        /// <summary>
        /// Adds a "(分销)" checkbox and a matching 160-pixel column header for each enabled shop
        /// whose nick has none of the eleven platform prefixes and is not in UnfenxiaoNicks. The
        /// header is stored in shopHeaders under the checkbox text. A shop whose check failed with
        /// another error is still added.
        /// </summary>
        private void AppendFenXiaoShops()
        {
            CheckBox chkShop;
            ColumnHeader header;
            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList)
            {
                if (!status.Nick.StartsWith("JD:") && !status.Nick.StartsWith("AL:")
                    && !status.Nick.StartsWith("AS:") && !status.Nick.StartsWith("WD:")
                    && !status.Nick.StartsWith("YZ:") && !status.Nick.StartsWith("ZH:")
                    && !status.Nick.StartsWith("PD:") && !status.Nick.StartsWith("DY:")
                    && !status.Nick.StartsWith("KS:") && !status.Nick.StartsWith("HS:")
                    && !status.Nick.StartsWith("WX:"))
                {
                    if (UserSetting.UnfenxiaoNicks.IndexOf(status.Nick + ",") < 0)
                    {
                        chkShop = new CheckBox();
                        chkShop.Text = status.Nick + "(分销)";
                        chkShop.CheckedChanged += chkShop_CheckedChanged;
                        chkShop.Tag = status.Nick + "(分销)";
                        chkShop.Checked = false;
                        chkShop.AutoSize = true;
                        pnlShops.Controls.Add(chkShop);
                        chkAllShops.Checked = false;
                        header = new ColumnHeader();
                        header.Text = chkShop.Text;
                        header.Width = 160;
                        header.Name = chkShop.Text;
                        shopHeaders.Add(chkShop.Text, header);
                    }
                }
            }
            // The handler is attached after the loop, so the Checked = false assignments above do
            // not raise it through this subscription.
            chkAllShops.CheckedChanged += chkAllShops_CheckedChanged;
            // The select-all box is shown only when the panel holds more than three controls.
            if (pnlShops.Controls.Count > 3)
            {
                chkAllShops.Visible = true;
            }
        }
        /// <summary>
        /// Cancellation is requested under syncStockLocker, and the field is cleared inside the
        /// same lock so code that checks requestSyncStockWorker sees it as gone. CancelAsync only
        /// sets CancellationPending, so the running work stops only where it checks that flag.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            if (requestSyncStockWorker != null)
            {
                lock (syncStockLocker)
                {
                    requestSyncStockWorker.CancelAsync();
                    requestSyncStockWorker = null;
                }
            }
            panel1.Enabled = true;
        }

        /// <summary>
        /// The search dialog is built once and reused, so its text and option state remain between
        /// searches. The single option filters to SKUs with stock above zero.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (dlgSearch == null)
            {
                dlgSearch = new DlgSearch();
                dlgSearch.DialogTitle = "查找产品";
                dlgSearch.FindLabel = "产品关键字";
                CustomProperty prop = new CustomProperty();
                prop.InputMode = Components.Enumerations.InputMode.选择框组;
                prop.Options = new List<Option>();
                prop.Options.Add(new Option("1", "库存大于0的SKU"));
                dlgSearch.Property = prop;
                dlgSearch.AllowEmpty = true;
            }
            if (dlgSearch.ShowDialog(this).Equals(DialogResult.OK))
            {
                // keyword is lowercased before the two bind calls so they can filter with it, then
                // cleared so later binds show the full lists again.
                keyword = dlgSearch.Result.ToLower();
                onlyHadStockSku = dlgSearch.PropertyResultSet[0].Selected;
                bindList();
                bindStockList(stockList);
                keyword = string.Empty;
            }
        }

        /// <summary>
        /// Continues a find from lastFindPosition through treeListView1. A product matches on a
        /// substring of name, code, model or brand, on its barcode via Utility.MatchBarcode, or on
        /// an exact shelf value; failing that, it matches when any of its SKUs matches on code,
        /// name, barcode or shelf. keyword must already be lowercase, because only the fields are
        /// lowercased.
        /// </summary>
        private bool findProduct(string keyword)
        {
            Product product;
            while (lastFindPosition < treeListView1.Items.Count)
            {
                product = treeListView1.Items[lastFindPosition].Tag as Product;
                if (product.Name.ToLower().IndexOf(keyword) >= 0 ||
                    product.Code.ToLower().IndexOf(keyword) >= 0 ||
                    product.Model.ToLower().IndexOf(keyword) >= 0 ||
                    product.Brand.ToLower().IndexOf(keyword) >= 0 ||
                    Utility.MatchBarcode(product.Barcode.ToLower(), keyword) ||
                    product.Shelf.ToLower().Equals(keyword))
                {

                    // The hit is selected, expanded and scrolled into view. The position moves
                    // past it so the next call continues from the following row.
                    treeListView1.Items[lastFindPosition].Selected = true;
                    treeListView1.Items[lastFindPosition].Expand();
                    treeListView1.EnsureVisible(lastFindPosition);
                    lastFindPosition++;
                    return true;
                }
                if (product.SkuItems != null)
                {
                    foreach (SkuItem item in product.SkuItems)
                    {

                        if (item.SkuCode.ToLower().IndexOf(keyword) >= 0 ||
                            item.SkuName.ToLower().IndexOf(keyword) >= 0 ||
                            Utility.MatchBarcode(item.Barcode.ToLower(), keyword) ||
                            (item.Shelf != null && item.Shelf.ToLower().Equals(keyword)))
                        {
                            treeListView1.Items[lastFindPosition].Selected = true;
                            treeListView1.Items[lastFindPosition].Expand();
                            treeListView1.EnsureVisible(lastFindPosition);
                            lastFindPosition++;
                            return true;
                        }

                    }
                }


                lastFindPosition++;

            }

            // After reaching the end, lastFindPosition stays at the item count, so further calls
            // return false until it is reset.
            return false;
        }

        private void btnSetVirtualNum_Click(object sender, EventArgs e)
        {
            DlgSetVirtualNum dlg= new DlgSetVirtualNum();
            // The current value comes from the VirtualNumForTaobao system setting, with "0" when
            // it is missing.
            dlg.VirtualNum = int.Parse(AppCache.GetSystemSettingValue("VirtualNumForTaobao", "0"));
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                SetSetting("VirtualNumForTaobao", dlg.VirtualNum.ToString());
            }

        }

        /// <summary>
        /// Saves a setting asynchronously. The worker receives a two-element array holding the key
        /// first and the value second.
        /// </summary>
        private void SetSetting(string key, string value)
        {
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new string[] { key, value });
        }
        #endregion

    }
}
