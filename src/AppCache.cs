/*
 * Process-wide static cache for reference data that other code loads and assigns: products and
 * their SKUs, system settings, categories, warehouses, users, shops, logistics companies, areas
 * and delivery templates, plus a generic keyed store. Lookups such as product-by-code,
 * area-by-name and company-name-by-code scan the cached lists from the start and return the first
 * match. Derived views such as EnableProducts, EnableLogisticsCompanyList and
 * EnableTaobaoStatusList build a new list on every read. Assign ProductList before SkuItems,
 * because the SkuItems setter attaches SKUs to products that are already cached. The per-trade
 * logistics maps, API clients and expired session keys take locks when they are written.
 */
using System;
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    class AppCache
    {
        /// <summary>
        /// Generic key/value store behind Add, Get, Remove and RemoveWithPrefix; keys are kept in
        /// sorted order, and Clear empties it along with most of the typed lists.
        /// </summary>
        private static SortedDictionary<String, Object> dic = new SortedDictionary<string, object>();

        /// <summary>
        /// SortedDictionary.Add throws ArgumentException when the key already exists, so callers
        /// that may store the same key twice must call Remove or check Exist first.
        /// </summary>
        public static void Add(String key, Object value)
        {
            dic.Add(key, value);
        }

        public static void Remove(String key)
        {
            dic.Remove(key);
        }

        /// <summary>
        /// The keys are copied into a new list before the loop because removing entries while
        /// enumerating dic.Keys directly would invalidate the enumerator. For example, the prefix
        /// "trade_" removes "trade_1" and "trade_2" but keeps "shop_1".
        /// </summary>
        public static void RemoveWithPrefix(String prefix)
        {
            foreach (String key in new List<String>(dic.Keys))
            {
                if (key.StartsWith(prefix))
                    Remove(key);
            }
        }

        /// <summary>
        /// Returns null for a missing key, so a stored null value and an absent key look the same
        /// here; use Exist to tell them apart.
        /// </summary>
        public static Object Get(String key)
        {
            if (dic.ContainsKey(key))
                return dic[key];
            return null;
        }

        public static bool Exist(String key)
        {
            return dic.ContainsKey(key);
        }

        /// <summary>
        /// Empties each collection in place with Clear instead of setting it to null, so any caller
        /// still holding one of these list references sees it empty. The shop status list, express
        /// templates, organ, delivery templates, API clients, shop titles, expired session keys,
        /// time offset and IP address are not reset here.
        /// </summary>
        public static void Clear()
        {
            if (dic != null)
                dic.Clear();

            if (productTemplateList != null)
                productTemplateList.Clear();

            if (productList != null)
                productList.Clear();

            if (systemSettingList != null)
                systemSettingList.Clear();

            if (productBrandList != null)
                productBrandList.Clear();

            if (productCategoryList != null)
                productCategoryList.Clear();

            if (wareHouseList != null)
                wareHouseList.Clear();

            if (companyList != null)
                companyList.Clear();

            if (userList != null)
                userList.Clear();

            if (moduleList != null)
                moduleList.Clear();

            if (shopMailList != null)
                shopMailList.Clear();

            if (skuItems != null)
                skuItems.Clear();

            if (logisticsCompanyList != null)
                logisticsCompanyList.Clear();

            if (areaMap != null)
                areaMap.Clear();

            if (tradeOnlineLogisticsMap != null)
                tradeOnlineLogisticsMap.Clear();

            if (tradeReachableMap != null)
                tradeReachableMap.Clear();

            if (areaLogisticsMap != null)
                areaLogisticsMap.Clear();
        }

        private static List<ProductTemplate> productTemplateList = null;
        public static List<ProductTemplate> ProductTemplateList
        {
            get { return AppCache.productTemplateList; }
            set { AppCache.productTemplateList = value; }
        }

        private static List<Product> productList = null;
        public static List<Product> ProductList
        {
            get { return AppCache.productList; }
            set { AppCache.productList = value; }
        }

        /// <summary>
        /// Builds a new list on every read, keeping only products whose Enable is exactly "1".
        /// FindProducts uses a different rule and skips only Enable "0", so a product with any
        /// other Enable value appears in searches but not here.
        /// </summary>
        public static List<Product> EnableProducts
        {
            get
            {
                List<Product> ss = new List<Product>();
                foreach (Product p in ProductList)
                {
                    if (p.Enable.Equals("1"))
                        ss.Add(p);
                }
                return ss;
            }
        }

        /// <summary>
        /// Linear scan by ItemId that returns the first match, or null when the list is not loaded
        /// or no product has that id.
        /// </summary>
        public static Product GetProduct(int itemId)
        {
            if (ProductList != null)
            {
                foreach (Product p in ProductList)
                {
                    if (p.ItemId == itemId)
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match on Code. A product whose Code is the literal 暂缺 is never
        /// returned, so searching for that literal always gives null.
        /// </summary>
        public static Product GetProductByCode(string code)
        {
            if (ProductList != null && !string.IsNullOrEmpty(code))
            {
                foreach (Product p in ProductList)
                {
                    if (p.Code.Equals(code) && !p.Code.Equals("暂缺"))
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Same as GetProductByCode but only considers products with IsComponent equal to 0.
        /// </summary>
        public static Product GetSolidProductByCode(string code)
        {
            if (ProductList != null && !string.IsNullOrEmpty(code))
            {
                foreach (Product p in ProductList)
                {
                    if (p.Code.Equals(code) && !p.Code.Equals("暂缺") && p.IsComponent == 0)
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Same as GetProductByCode but only considers products with IsComponent equal to 1.
        /// </summary>
        public static Product GetCompProductByCode(string code)
        {
            if (ProductList != null && !string.IsNullOrEmpty(code))
            {
                foreach (Product p in ProductList)
                {
                    if (p.Code.Equals(code) && !p.Code.Equals("暂缺") && p.IsComponent == 1)
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据商家编码匹配出商品
        /// </summary>
        /// <param name="outerId">商品编码</param>
        /// <param name="skuOuterId">SKU编码</param>
        public static Product GetProductByCode(string outerId, string skuOuterId)
        {
            // Tries four lookups in order and stops at the first hit: the SKU code (first SKU
            // lists, then component product codes), outerId as a product code, skuOuterId as a
            // product code, and finally outerId as a SKU code. For example, with outerId "A" and
            // skuOuterId "A-1", a product holding a SKU "A-1" wins before any product coded "A" is
            // considered.
            Product prod = null;
            if (!string.IsNullOrEmpty(skuOuterId))
            {
                //匹配SKU编码
                prod = GetProductBySkuCode(skuOuterId);
                if (prod == null)
                    prod = GetCompProductBySkuCode(skuOuterId);
            }
            if (prod == null && !string.IsNullOrEmpty(outerId))
            {
                //匹配商品编码
                prod = GetProductByCode(outerId);
            }
            if (prod == null && !string.IsNullOrEmpty(skuOuterId))
            {
                //匹配商品编码
                prod = GetProductByCode(skuOuterId);
            }
            if (prod == null && !string.IsNullOrEmpty(outerId))
            {
                //匹配SKU编码
                prod = GetProductBySkuCode(outerId);
            }
            return prod;
        }

        /// <summary>
        /// Case-insensitive search over the cached products. Matches are kept in list order, and
        /// the result is null rather than an empty list when nothing matches.
        /// </summary>
        public static List<Product> FindProducts(String keyword, int type, int limit)
        {
            // The keyword is trimmed and lower-cased once; each product field is lower-cased
            // before comparing, so "ABC " matches a code "xabc".
            keyword = keyword.Trim().ToLower();
            List<Product> allists = new List<Product>(); //所有匹配的商品
            foreach (Product p in ProductList)
            {
                try
                {
                    if (p.Enable.Equals("0"))
                        continue;
                    // A type above 1 accepts every product; 0 or 1 keeps only products whose
                    // IsComponent equals that value.
                    if (type > 1 || p.IsComponent == type)
                    {
                        // Name, code, model and brand match on a substring, barcode matching is
                        // delegated to Utility.MatchBarcode, and the shelf must equal the keyword
                        // as a whole.
                        if (p.Name.ToLower().IndexOf(keyword) >= 0
                            || p.Code.ToLower().IndexOf(keyword) >= 0
                            || p.Model.ToLower().IndexOf(keyword) >= 0
                            || p.Brand.ToLower().IndexOf(keyword) >= 0
                            || Utility.MatchBarcode(p.Barcode.ToLower(), keyword) //匹配条码
                            || p.Shelf.ToLower().Equals(keyword))
                            allists.Add(p);
                        else if (p.SkuItems != null)
                            foreach (SkuItem item in p.SkuItems)
                            {
                                // SKUs are checked only when the product itself did not match. The
                                // first matching SKU adds the product once and breaks, so a
                                // product appears at most once however many of its SKUs match.
                                if (item.SkuCode.ToLower().IndexOf(keyword) >= 0
                                    || Utility.MatchBarcode(item.Barcode.ToLower(), keyword) //匹配条码
                                    || item.SkuName.ToLower().IndexOf(keyword) >= 0
                                    || (item.Shelf != null && item.Shelf.ToLower().Equals(keyword)))
                                {
                                    allists.Add(p);
                                    break;
                                }
                            }
                    }
                }
                catch (NullReferenceException e)
                {
                    // A null field on any product raises NullReferenceException. The product is
                    // reported and the whole scan ends, so only the matches gathered before it are
                    // returned.
                    FrmErrorReport.SendErrorReport("AppCache.FindProducts NullReferenceException:" + p.ToJSONString());
                    break;
                }
                // A limit of 0 or below means no limit; otherwise the scan stops once that many
                // products are collected. For example, limit 2 stops right after the second match.
                if (limit > 0 && allists.Count >= limit)
                    break;
            }
            return allists.Count > 0 ? allists : null;
        }

        /// <summary>
        /// 根据SKU编码获取匹配的商品
        /// </summary>
        public static Product GetProductBySkuCode(string skuCode)
        {
            // Products that have a SKU list are searched by exact SKU code. Products whose
            // SkuItems is null are instead matched by their own Code when they are components. A
            // component with a non-null but empty SKU list is not matched by code here;
            // GetCompProductBySkuCode covers that case.
            if (ProductList != null && !string.IsNullOrEmpty(skuCode))
            {
                foreach (Product p in ProductList)
                {
                    if (p.SkuItems != null)
                    {
                        foreach (SkuItem item in p.SkuItems)
                        {
                            if (item.SkuCode.Equals(skuCode))
                                return p;
                        }
                    }
                    else if (p.IsComponent == 1 && p.Code.Equals(skuCode))
                            return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches only components by Code, whatever their SKU list holds; GetProductByCode calls
        /// it after GetProductBySkuCode finds nothing.
        /// </summary>
        public static Product GetCompProductBySkuCode(string skuCode)
        {
            if (ProductList != null && !string.IsNullOrEmpty(skuCode))
            {
                foreach (Product p in ProductList)
                {
                    if (p.IsComponent == 1 && p.Code.Equals(skuCode))
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Each SKU is checked by barcode through Utility.MatchBarcode and then by a
        /// case-insensitive SKU code comparison, so the same input works for either a scanned
        /// barcode or a typed SKU code.
        /// </summary>
        public static SkuItem FindSkuByBarcode(List<SkuItem> skuItems, string barcode)
        {
            foreach (SkuItem item in skuItems)
            {
                if (Utility.MatchBarcode(item.Barcode.ToLower(), barcode.ToLower()))
                    return item;
                if (item.SkuCode != null && item.SkuCode.ToLower().Equals(barcode.ToLower()))
                    return item;
            }
            return null;
        }

        private static List<SystemSetting> systemSettingList = null;
        public static List<SystemSetting> SystemSettingList
        {
            get { return AppCache.systemSettingList; }
            set { AppCache.systemSettingList = value; }
        }

        /// <summary>
        /// Returns the value of the first setting with an exactly equal key, or defaultValue when
        /// the list is not loaded or has no such key.
        /// </summary>
        public static String GetSystemSettingValue(String key, String defaultValue = null)
        {
            if (SystemSettingList != null)
            {
                foreach (SystemSetting setting in SystemSettingList)
                {
                    if (setting.SettingKey.Equals(key))
                        return setting.SettingValue;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Removes only the first setting with that key.
        /// </summary>
        public static void RemoveSystemSetting(String key)
        {
            if (SystemSettingList != null)
            {
                for (int i = 0; i < SystemSettingList.Count; i++)
                {
                    if (SystemSettingList[i].SettingKey.Equals(key))
                    {
                        // Breaking right after RemoveAt avoids running on with indexes that have
                        // shifted down by one.
                        SystemSettingList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private static List<ProductCategory> productBrandList = null;
        public static List<ProductCategory> ProductBrandList
        {
            get { return AppCache.productBrandList; }
            set { AppCache.productBrandList = value; }
        }

        private static List<ProductCategory> productCategoryList = null;
        public static List<ProductCategory> ProductCategoryList
        {
            get { return AppCache.productCategoryList; }
            set { AppCache.productCategoryList = value; }
        }

        /// <summary>
        /// Linear scan by CategoryId; IsChildCategory depends on it to resolve the category path.
        /// </summary>
        public static ProductCategory GetProductCategory(int categoryId)
        {
            foreach (ProductCategory category in ProductCategoryList)
            {
                if (category.CategoryId == categoryId)
                    return category;
            }
            return null;
        }

        public static bool IsChildCategory(int categoryId, int parentId)
        {
            ProductCategory category = GetProductCategory(categoryId);
            if (category != null)
            {
                // True when the parent id appears as a whole "-"-separated segment after the first
                // character of the path. For example, a path "0-3-17" with parentId 3 gives index 1, so the
                // result is true.
                return (category.Path + "-").IndexOf("-" + parentId.ToString() + "-") > 0;
            }
            return false;
        }

        private static List<WareHouse> wareHouseList = null;
        public static List<WareHouse> WareHouseList
        {
            get { return AppCache.wareHouseList; }
            set { AppCache.wareHouseList = value; }
        }

        /// <summary>
        /// New list on each read that drops warehouses whose names start with either virtual
        /// prefix.
        /// </summary>
        public static List<WareHouse> WareHouseListExcludeVirtual
        {
            get
            {
                List<WareHouse> lists = new List<WareHouse>();
                foreach (WareHouse wareHouse in WareHouseList)
                {
                    if (!IsVirtualWareHouse(wareHouse.Name))
                        lists.Add(wareHouse);
                }
                return lists;
            }
        }

        /// <summary>
        /// Keeps the non-virtual warehouses and, of the virtual ones, only those whose names start
        /// with "[虚拟出]". In effect it excludes only the "[虚拟]" prefix.
        /// </summary>
        public static List<WareHouse> WareHouseListAlowOut
        {
            get
            {
                List<WareHouse> lists = new List<WareHouse>();
                foreach (WareHouse wareHouse in WareHouseList)
                {
                    if (!IsVirtualWareHouse(wareHouse.Name) || wareHouse.Name.StartsWith("[虚拟出]"))
                        lists.Add(wareHouse);
                }
                return lists;
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when the list is not loaded, the id is 0 or
        /// negative, or nothing matches. That lets IsVirtualWareHouse(int) call StartsWith without
        /// a null check and report false for unknown ids.
        /// </summary>
        public static string GetWareHouseName(int whId)
        {
            if (WareHouseList != null && whId > 0)
            {
                foreach (WareHouse wh in WareHouseList)
                {
                    if (wh.WareHouseId == whId)
                        return wh.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// A warehouse counts as virtual purely by its name prefix, either "[虚拟]" or "[虚拟出]"; the
        /// int overload first resolves the name through GetWareHouseName.
        /// </summary>
        internal static bool IsVirtualWareHouse(int whId)
        {
            string name = GetWareHouseName(whId);
            return (name.StartsWith("[虚拟]") || name.StartsWith("[虚拟出]"));
        }

        internal static bool IsVirtualWareHouse(string whName)
        {
            return (whName.StartsWith("[虚拟]") || whName.StartsWith("[虚拟出]"));
        }

        private static List<Company> companyList = null;
        public static List<Company> CompanyList
        {
            get { return AppCache.companyList; }
            set { AppCache.companyList = value; }
        }

        private static List<Users> userList = null;
        public static List<Users> UserList
        {
            get { return AppCache.userList; }
            set { AppCache.userList = value; }
        }

        /// <summary>
        /// Exact match on UserId. When the user is missing, or the list is not loaded, it returns
        /// the fixed text "[用户不存在]" instead of null.
        /// </summary>
        public static String GetUserName(String userId)
        {
            if (UserList != null)
            {
                foreach (Users user in UserList)
                {
                    if (user.UserId.Equals(userId))
                        return user.UserName;
                }
            }
            return "[用户不存在]";
        }

        /// <summary>
        /// One entry per cached user, in list order, preferring NickName and falling back to
        /// UserName when the nickname is null or empty.
        /// </summary>
        public static List<string> MasterList
        {
            get
            {
                List<string> masters = new List<string>();
                if (UserList != null)
                {
                    foreach (Users u in UserList)
                    {
                        if (!string.IsNullOrEmpty(u.NickName))
                            masters.Add(u.NickName);
                        else
                            masters.Add(u.UserName);
                    }
                }
                return masters;
            }
        }

        private static List<Module> moduleList = null;
        public static List<Module> ModuleList
        {
            get { return AppCache.moduleList; }
            set { AppCache.moduleList = value; }
        }

        private static List<TaobaoStatus> taobaoStatusList = null;
        public static List<TaobaoStatus> TaobaoStatusList
        {
            get { return AppCache.taobaoStatusList; }
            set { AppCache.taobaoStatusList = value; }
        }

        /// <summary>
        /// 和当前登录帐号有权限的店铺
        /// </summary>
        public static List<TaobaoStatus> EnableTaobaoStatusList
        {
            get
            {
                List<TaobaoStatus> lists = new List<TaobaoStatus>();
                // Returns null when no shop list is loaded, but a possibly empty list when one is
                // loaded; callers such as FindEnableTaobaoStatus check for null.
                if (taobaoStatusList != null)
                {
                    foreach (TaobaoStatus ts in taobaoStatusList)
                    {
                        // A shop with an empty Permission is visible to everyone; otherwise
                        // Utility.ExistsString must find the logged-in user's name from
                        // Utility.Ticket in that permission text.
                        if (string.IsNullOrEmpty(ts.Permission) || Utility.ExistsString(ts.Permission, Utility.Ticket.UserName))
                            lists.Add(ts);
                    }
                    return lists;
                }
                return null;
            }
        }

        /// <summary>
        /// Case-insensitive comparison of the shop nick against every cached status, including
        /// shops the current user has no permission for.
        /// </summary>
        public static TaobaoStatus FindTaobaoStatus(String nick)
        {
            if (taobaoStatusList == null)
                return null;
            foreach (TaobaoStatus ts in taobaoStatusList)
            {
                if (ts.Nick.ToLower().Equals(nick.ToLower()))
                    return ts;
            }
            return null;
        }

        /// <summary>
        /// Reads EnableTaobaoStatusList twice, once for the null check and once to loop, and each
        /// read rebuilds the permission-filtered list.
        /// </summary>
        public static TaobaoStatus FindEnableTaobaoStatus(String nick)
        {
            if (EnableTaobaoStatusList == null)
                return null;
            foreach (TaobaoStatus ts in EnableTaobaoStatusList)
            {
                if (ts.Nick.ToLower().Equals(nick.ToLower()))
                    return ts;
            }
            return null;
        }

        /// <summary>
        /// 返回第一个可用的淘宝店铺
        /// </summary>
        public static TaobaoStatus FirstTaobaoStatus
        {
            get
            {
                if (taobaoStatusList == null)
                    return null;
                foreach (TaobaoStatus ts in taobaoStatusList)
                {
                    // The first status with Platform below 2 counts as the first usable shop;
                    // statuses with higher platform values are skipped.
                    if (ts.Platform < 2)
                        return ts;
                }
                return null;
            }
        }

        /// <summary>
        /// Needs both the platform number and an exactly equal session key. sessionKey is the
        /// receiver of Equals, so it must not be null, while a status with a null SessionKey simply
        /// does not match.
        /// </summary>
        public static TaobaoStatus FindTaobaoStatus(int platform, String sessionKey)
        {
            if (taobaoStatusList == null)
                return null;
            foreach (TaobaoStatus ts in taobaoStatusList)
            {
                if (ts.Platform == platform && sessionKey.Equals(ts.SessionKey))
                    return ts;
            }
            return null;
        }

        /// <summary>
        /// Session keys recorded as expired; every read and write goes through
        /// lockExpiredSessionKey, and entries are never removed in this class.
        /// </summary>
        private static List<String> expiredSessionKeys = new List<string>();
        protected static Object lockExpiredSessionKey = new Object();
        public static bool IsExpiredSessionKey(String sessionKey)
        {
            lock (lockExpiredSessionKey)
            {
                return expiredSessionKeys.Count > 0 && expiredSessionKeys.Contains(sessionKey);
            }
        }

        /// <summary>
        /// Adds a key only when it is not already present, so each key is stored once no matter how
        /// often it is reported.
        /// </summary>
        public static void AddExpiredSessionKey(String sessionKey)
        {
            lock (lockExpiredSessionKey)
            {
                if (!expiredSessionKeys.Contains(sessionKey))
                    expiredSessionKeys.Add(sessionKey);
            }
        }

        private static List<ExpressTemplate> expressTemplateList = null;
        public static List<ExpressTemplate> ExpressTemplateList
        {
            set { AppCache.expressTemplateList = value; }
            get { return AppCache.expressTemplateList; }
        }

        private static Organ organ = null;
        public static Organ Organ
        {
            set { AppCache.organ = value; }
            get { return AppCache.organ; }
        }

        private static List<ShopMail> shopMailList = null;
        public static List<ShopMail> ShopMailList
        {
            get { return AppCache.shopMailList; }
            set { AppCache.shopMailList = value; }
        }

        public static ShopMail GetShopMail(string shop)
        {
            if (ShopMailList != null)
            {
                foreach (ShopMail sm in ShopMailList)
                {
                    if (sm.Shop.Equals(shop))
                        return sm;
                }
            }
            return null;
        }

        private static List<SkuItem> skuItems = null;
        public static List<SkuItem> SkuItems
        {
            get { return AppCache.skuItems; }
            // Assigning the flat SKU list also rebuilds every cached product's SkuItems by
            // matching ItemId. For example, SKUs with ItemId 5, 5 and 7 give product 5 a two-item
            // list and product 7 a one-item list. Products with no SKU are left with SkuItems
            // null, which the SKU lookups rely on. Cost grows with products times SKUs.
            set
            {
                AppCache.skuItems = value;
                // If ProductList is still null when this runs, no product receives SKUs; setting
                // ProductList afterwards does not redo this linking.
                if (skuItems != null && productList != null)
                {
                    foreach (Product p in productList)
                    {
                        if (p.SkuItems != null)
                        {
                            // Each product's previous SKU list is cleared and dropped before
                            // relinking, so SKUs from an earlier assignment do not carry over.
                            p.SkuItems.Clear();
                            p.SkuItems = null;
                        }
                        foreach (SkuItem si in skuItems)
                        {
                            if (si.ItemId == p.ItemId)
                            {
                                if (p.SkuItems == null)
                                    p.SkuItems = new List<SkuItem>();
                                p.SkuItems.Add(si);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive SKU code match within the given list. An empty code or a null list
        /// gives null, and SKUs with a null code are skipped.
        /// </summary>
        public static SkuItem FindSkuItem(List<SkuItem> items, String skuCode)
        {
            if (string.IsNullOrEmpty(skuCode))
                return null;
            if (items != null)
            {
                foreach (SkuItem item in items)
                {
                    if (item.SkuCode != null && item.SkuCode.Equals(skuCode))
                        return item;
                }
            }
            return null;
        }

        private static List<LogisticsCompany> logisticsCompanyList = null;
        public static List<LogisticsCompany> LogisticsCompanyList
        {
            get { return AppCache.logisticsCompanyList; }
            set { AppCache.logisticsCompanyList = value; }
        }

        /// <summary>
        /// Builds a fresh list on every read: the cached companies that pass
        /// UserSetting.EnableLogisticeCompany, then fixed-code entries added when electronic
        /// waybill settings mention them, then the user's custom names. When LogisticsCompanyList
        /// is null the result is an empty list, not null.
        /// </summary>
        public static List<LogisticsCompany> EnableLogisticsCompanyList
        {
            get
            {
                List<LogisticsCompany> lists = new List<LogisticsCompany>();
                if (LogisticsCompanyList != null)
                {
                    // These flags record whether a cached company already carries the code, so the
                    // matching fixed entry further down is not added a second time.
                    bool hasJD = false;
                    bool hasJDKD = false;
                    bool hasJDUPS = false;
                    foreach (LogisticsCompany lc in LogisticsCompanyList)
                    {
                        if (UserSetting.EnableLogisticeCompany(lc.Name))
                          lists.Add(lc);
                        // Reading this property rewrites Code on the cached LogisticsCompany
                        // objects, turning the alternate codes into "FWSY" or "JDKD". After the
                        // first read, LogisticsCompanyList itself holds the normalized codes. The
                        // flags are set from every cached company, whether or not it passed the
                        // enable filter above.
                        if ("DISTRIBUTOR_30464910".Equals(lc.Code) || "FWSY".Equals(lc.Code))
                        {
                            lc.Code = "FWSY";
                            hasJD = true;
                        }
                        if ("DISTRIBUTOR_31481193".Equals(lc.Code) || "JDKD".Equals(lc.Code))
                        {
                            lc.Code = "JDKD";
                            hasJDKD = true;
                        }
                        if ("DISTRIBUTOR_31481205".Equals(lc.Code))
                        {
                            hasJDUPS = true;
                        }
                    }
                    // Each channel's waybill setting comes from UserSetting first and falls back
                    // to the system setting with the same key when the user value is empty, so a
                    // user setting overrides the shared one.
                    string elogis = UserSetting.WlbELogistics;
                    if (string.IsNullOrEmpty(elogis))
                        elogis = GetSystemSettingValue("WlbELogistics", string.Empty);
                    string pddlogis = UserSetting.PDDELogistics;
                    if (string.IsNullOrEmpty(pddlogis))
                        pddlogis = GetSystemSettingValue("PDDELogistics", string.Empty);
                    string dylogis = UserSetting.DYELogistics;
                    if (string.IsNullOrEmpty(dylogis))
                        dylogis = GetSystemSettingValue("DYELogistics", string.Empty);
                    string kslogis = UserSetting.KSELogistics;
                    if (string.IsNullOrEmpty(kslogis))
                        kslogis = GetSystemSettingValue("KSELogistics", string.Empty);
                    string hslogis = UserSetting.HSELogistics;
                    if (string.IsNullOrEmpty(hslogis))
                        hslogis = GetSystemSettingValue("HSELogistics", string.Empty);
                    string wxlogis = UserSetting.WXELogistics;
                    if (string.IsNullOrEmpty(wxlogis))
                        wxlogis = GetSystemSettingValue("WXELogistics", string.Empty);
                    string allogis = UserSetting.ALELogistics;
                    if (string.IsNullOrEmpty(allogis))
                        allogis = GetSystemSettingValue("ALELogistics", string.Empty);

                    // A "JDKD" entry is added when none is cached and either
                    // UserSetting.JDELogistics is on or any channel setting contains "JDKD". The
                    // other fixed entries below follow the same pattern with their own trigger
                    // codes.
                    if (!hasJDKD && (UserSetting.JDELogistics 
                        || Utility.ExistsString(elogis, "JDKD")
                        || Utility.ExistsString(pddlogis, "JDKD")
                        || Utility.ExistsString(dylogis, "JDKD")
                        || Utility.ExistsString(kslogis, "JDKD")
                        || Utility.ExistsString(hslogis, "JDKD")
                        || Utility.ExistsString(wxlogis, "JDKD")
                        || Utility.ExistsString(allogis, "JDKD"))
                        )
                    {
                        LogisticsCompany newLc = new LogisticsCompany();
                        newLc.Code = "JDKD";
                        newLc.Name = "京东快递";
                        lists.Add(newLc);
                    }
                    if (!hasJDUPS && (Utility.ExistsString(elogis, "LE38288910") 
                        || Utility.ExistsString(pddlogis, "LE38288910")
                        || Utility.ExistsString(dylogis, "LE38288910")
                        || Utility.ExistsString(kslogis, "LE38288910")
                        || Utility.ExistsString(hslogis, "LE38288910")
                        || Utility.ExistsString(wxlogis, "LE38288910")
                        || Utility.ExistsString(allogis, "LE38288910")
                        ))
                    {
                        LogisticsCompany newLc = new LogisticsCompany();
                        newLc.Code = "DISTRIBUTOR_31481205";
                        newLc.Name = "京东快运";
                        lists.Add(newLc);
                    }
                    if (!hasJD && (Utility.ExistsString(pddlogis, "FWSY") 
                        || Utility.ExistsString(dylogis, "FWSY")
                        || Utility.ExistsString(kslogis, "FWSY")
                        || Utility.ExistsString(elogis, "FWSY")
                        || Utility.ExistsString(hslogis, "FWSY")
                        || Utility.ExistsString(wxlogis, "FWSY")
                        || Utility.ExistsString(allogis, "FWSY")
                        ))
                    {
                        LogisticsCompany newLc = new LogisticsCompany();
                        newLc.Code = "FWSY";
                        newLc.Name = "丰网速运";
                        lists.Add(newLc);
                    }
                    string altelogis = UserSetting.JdAlphaELogistics;
                    if (string.IsNullOrEmpty(altelogis))
                        altelogis = GetSystemSettingValue("JdAlphaELogistics", string.Empty);
                    // Unlike the entries above, this one has no cached-company flag, so it is
                    // added whenever the JD check or any channel setting names "ZYKD", even if a
                    // company with that code is already in the list.
                    if (Utility.IsJoinInJD() || Utility.ExistsString(altelogis, "ZYKD") 
                        || Utility.ExistsString(pddlogis, "ZYKD")
                        || Utility.ExistsString(dylogis, "ZYKD")
                        || Utility.ExistsString(kslogis, "ZYKD")
                        || Utility.ExistsString(hslogis, "ZYKD")
                        || Utility.ExistsString(wxlogis, "ZYKD")
                        || Utility.ExistsString(allogis, "ZYKD")
                        )
                    {
                        LogisticsCompany newLc = new LogisticsCompany();
                        newLc.Code = "ZYKD";
                        newLc.Name = "众邮快递";
                        lists.Add(newLc);
                    }
                    // These two entries are triggered only by the elogis or allogis settings, and
                    // the code they add differs from the code that triggers them.
                    if (Utility.ExistsString(elogis, "CN7000001003876") || Utility.ExistsString(allogis, "CN7000001003876"))
                    {
                        LogisticsCompany newLc = new LogisticsCompany();
                        newLc.Code = "DISTRIBUTOR_30452995";
                        newLc.Name = "淘特官方物流";
                        lists.Add(newLc);
                    }
                    if (Utility.ExistsString(elogis, "LE10576340") || Utility.ExistsString(allogis, "LE10576340"))
                    {
                        LogisticsCompany newLc = new LogisticsCompany();
                        newLc.Code = "DISTRIBUTOR_30505049";
                        newLc.Name = "菜鸟裹裹";
                        lists.Add(newLc);
                    }
                    //添加自定义的物流公司
                    string[] hljtelogis = UserSetting.LocalLogistics.Split(',');
                    // LocalLogistics is a comma-separated list of names. Empty pieces, for example
                    // from "A,,B", are skipped, and each remaining name that the user has enabled
                    // becomes an entry whose Code and Name are both that name.
                    foreach (string hljte in hljtelogis)
                    {
                        if (hljte.Length > 0 && UserSetting.EnableLogisticeCompany(hljte))
                        {
                            LogisticsCompany newLc = new LogisticsCompany();
                            newLc.Code = hljte;
                            newLc.Name = hljte;
                            lists.Add(newLc);
                        }
                    }
                }
                return lists;
            }
        }

        /// <summary>
        /// 根据代码查询物流公司名称
        /// </summary>
        /// <param name="code"></param>
        public static string GetLogisticsCompanyName(string code)
        {
            // The fixed code table is checked first, so those codes resolve even when no company
            // list is loaded; only unknown codes fall through to the enabled list.
            string staticName = GetStaticLogisticsCompanyName(code);
            if (staticName != null)
            {
                return staticName;
            }
            else
            {
                List<LogisticsCompany> lists = EnableLogisticsCompanyList;
                // EnableLogisticsCompanyList never returns null, so in practice this returns an
                // empty string only for an empty code or when no enabled company has an exactly
                // equal Code.
                if (lists == null || string.IsNullOrEmpty(code))
                    return string.Empty; //赋空值完成
                else
                {
                    foreach (LogisticsCompany company in lists)
                    {
                        if (company.Code.Equals(code))
                            return company.Name;
                    }
                    return string.Empty; //赋空值完成
                }
            }
        }

        /// <summary>
        /// 主要根据Code获取Name
        /// </summary>
        /// <param name="code"></param>
        /// <param name="onlyEnables"></param>
        public static string GetLogisticsCompanyName(string code, bool onlyEnables)
        {
            string staticName = GetStaticLogisticsCompanyName(code);
            if (staticName != null)
            {
                return staticName;
            }
            else
            {
                // With onlyEnables false the raw cached list is searched, which can be null before
                // loading and then gives an empty string; with true, the enabled list is used as
                // in the one-argument overload.
                List<LogisticsCompany> lists = LogisticsCompanyList;
                if (onlyEnables)
                    lists = EnableLogisticsCompanyList;
                if (lists == null || string.IsNullOrEmpty(code))
                    return string.Empty; //赋空值完成
                else
                {
                    foreach (LogisticsCompany company in lists)
                    {
                        if (company.Code.Equals(code))
                            return company.Name;
                    }
                    return string.Empty; //赋空值完成
                }
            }
        }

        /// <summary>
        /// 静态的物流公司名称
        /// </summary>
        private static string GetStaticLogisticsCompanyName(string code)
        {
            // Every check uses the literal as the receiver of Equals, so a null code falls through
            // all of them and returns null.
            if ("JDKD".Equals(code) || "DISTRIBUTOR_31481193".Equals(code))
            {
                return "京东快递";
            }
            if ("DISTRIBUTOR_31481205".Equals(code))
            {
                return "京东快运";
            }
            if ("ZYKD".Equals(code))
                return "众联快递";
            if ("FWSY".Equals(code))
                return "丰网速运";
            if ("FWSY".Equals(code) || "LE09252050".Equals(code) || "DISTRIBUTOR_30464910".Equals(code))
            {
                return "丰网速运";
            }
            if ("5000000007756".Equals(code))
            {
                return "邮政标准快递";
            }
            if ("2608021499_235".Equals(code))
            {
                return "安能快递";
            }
            if ("SNWL".Equals(code))
            {
                return "苏宁快递";
            }
            if ("CN7000001003751".Equals(code) || "KYSY".Equals(code))
            {
                return "跨越速运";
            }
            if ("CP468398".Equals(code))
            {
                return "承诺达";
            }
            if ("CN7000001003876".Equals(code))
            {
                return "淘特官方物流";
            }
            if ("LE10576340".Equals(code))
            {
                return "菜鸟裹裹";
            }
            if ("CP449455".Equals(code))
            {
                return "京广速递";
            }
            if ("CN7000001009020".Equals(code))
            {
                return "德邦快运";
            }
            if ("3108002701_1011".Equals(code))
            {
                return "中通快运";
            }
            if ("CN7000001021040".Equals(code))
            {
                return "韵达快运";
            }
            if ("CN7000001000869".Equals(code))
            {
                return "安能快运";
            }
            if ("CN7000001017817".Equals(code))
            {
                return "申通快运";
            }
            if ("2383545689_32".Equals(code))
            {
                return "九曳鲜配";
            }
            if ("CP570969".Equals(code))
            {
                return "丹鸟快递";
            }
            if ("CP446881".Equals(code))
            {
                return "平安达腾飞";
            }
            return null;
        }

        /// <summary>
        /// 根据物流公司明称返回物流公司代码
        /// </summary>
        /// <param name="companyName"></param>
        public static string GetLogisticsCompanyCode(string companyName)
        {
            // Fixed names are mapped before the enabled list is consulted. companyName must not be
            // null, because the prefix check below calls StartsWith on it.
            if ("京东快递".Equals(companyName))
                return "JDKD";
            if ("众联快递".Equals(companyName))
                return "ZYKD";
            if ("丰网速运".Equals(companyName))
                return "FWSY";
            if ("龙邦速递".Equals(companyName) || "极兔速递".Equals(companyName))
                return "LB";
            if ("极兔-原百世快递".Equals(companyName))
                return "HTKY";
            if ("淘特官方物流".Equals(companyName))
                return "DISTRIBUTOR_30452995";
            // A prefix match, so any name that starts with this text maps to the same code.
            if (companyName.StartsWith("菜鸟裹裹"))
                return "DISTRIBUTOR_30505049";

            List<LogisticsCompany> lists = EnableLogisticsCompanyList;
            if (lists != null)
            {
                foreach (LogisticsCompany company in lists)
                {
                    if (companyName.Equals(company.Name))
                        return company.Code;
                }
            }
            // When nothing matches, the input name itself is returned as the code rather than null
            // or an empty string.
            return companyName;
        }

        /// <summary>
        /// 根据ID查询物流公司代码
        /// </summary>
        /// <param name="id"></param>
        public static string GetLogisticsCompanyCode(long id)
        {
            // Matches company.Id against the id and returns its code, or null when no enabled
            // company has that id.
            List<LogisticsCompany> lists = EnableLogisticsCompanyList;
            if (lists != null)
            {
                foreach (LogisticsCompany company in lists)
                {
                    if (id.Equals(company.Id))
                        return company.Code;
                }
            }
            return null;
        }

        /// <summary>
        /// 将快递公司名称标准化
        /// </summary>
        /// <param name="elogisticName"></param>
        public static String ToStdTopCompanyName(String elogisticName)
        {
            // The checks run in sequence on the already-rewritten value, so one name can be
            // rewritten twice: "极兔(菜鸟)快递" first becomes "极兔速递" and then "龙邦/极兔". Names not listed
            // are returned unchanged.
            String stdCompanyName = elogisticName;
            if ("极兔(菜鸟)快递".Equals(stdCompanyName))
                stdCompanyName = "极兔速递";
            if ("极兔速递".Equals(stdCompanyName))
                stdCompanyName = "龙邦/极兔";
            if ("承诺达特快".Equals(stdCompanyName))
                stdCompanyName = "承诺达";
            if ("邮政标快".Equals(stdCompanyName))
                stdCompanyName = "邮政标准快递";
            if ("邮政电商标快".Equals(stdCompanyName))
                stdCompanyName = "邮政电商标快EYB";
            if ("平安达腾飞".Equals(stdCompanyName))
                stdCompanyName = "平安达腾飞快递";
            if ("菜鸟快递".Equals(stdCompanyName) || "菜鸟速递".Equals(stdCompanyName))
                stdCompanyName = "丹鸟快递";
            return stdCompanyName;
        }

        /// <summary>
        /// 获取特定类型物流的规定单号
        /// </summary>
        /// <param name="code"></param>
        public static String GetLogisticsRegMailNo(String code)
        {
            // Searches the raw cached list, not the enabled one, and returns RegMailNo of the
            // first company with an exactly equal code, or an empty string.
            if (LogisticsCompanyList == null)
                return string.Empty;
            foreach (LogisticsCompany company in LogisticsCompanyList)
            {
                if (company.Code.Equals(code))
                    return company.RegMailNo;
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据代码获取物流公司ID
        /// </summary>
        /// <param name="code"></param>
        public static long GetLogisticsCompanyId(String code)
        {
            // Returns 0 for a null list, an empty code or no match, so 0 is never a valid company
            // id to callers.
            List<LogisticsCompany> lists = LogisticsCompanyList;
            if (lists == null || string.IsNullOrEmpty(code))
                return 0; //赋空值完成
            else
            {
                foreach (LogisticsCompany company in lists)
                {
                    if (company.Code.Equals(code))
                        return company.Id;
                }
                return 0; //赋空值完成
            }
        }

        private static List<Area> areaMap = null;
        public static List<Area> AreaMap
        {
            get { return AppCache.areaMap; }
            set { AppCache.areaMap = value; }
        }

        /// <summary>
        /// Resolves names to an area id string by walking up ParentId links, where types 2, 3 and 4
        /// are the province, city and district levels. Both province and city are required. zipcode
        /// is not read.
        /// </summary>
        public static String GetAreaId(String zipcode, String province, String city, String district, bool vague)
        {
            if (AreaMap == null)
                return null;
            if (string.IsNullOrEmpty(province) || string.IsNullOrEmpty(city))
                return null;
            // With a district, a type-4 area must match the district, its parent must be a type-3
            // area matching the city, and the grandparent must be a type-2 area matching the
            // province. The id of the district area is returned.
            if (district != null && district.Length > 0)
            {
                for (int i = 0; i < AreaMap.Count; i++)
                {
                    if (AreaMap[i].Type == 4 && EqualsAreaByName(AreaMap[i].Name, district, vague))
                    {
                        Area area_city = GetParentArea(AreaMap[i].ParentId);
                        if (area_city != null && area_city.Type == 3 && EqualsAreaByName(area_city.Name, city, vague))
                        {
                            Area area_province = GetParentArea(area_city.ParentId);
                            if (area_province != null && area_province.Type == 2 && EqualsAreaByName(area_province.Name, province, vague))
                                return AreaMap[i].Id.ToString();
                        }
                    }
                }
            }
            else
            {
                // Without a district, a type-3 or type-4 area matching the city name, directly
                // under a matching type-2 province, is accepted and its own id returned.
                for (int i = 0; i < AreaMap.Count; i++)
                {
                    if (AreaMap[i].Type == 3 || AreaMap[i].Type == 4)
                    {
                        if (EqualsAreaByName(AreaMap[i].Name, city, vague))
                        {
                            Area area_province = GetParentArea(AreaMap[i].ParentId);
                            if (area_province != null && area_province.Type == 2 && EqualsAreaByName(area_province.Name, province, vague))
                                return AreaMap[i].Id.ToString();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// nameA is the stored area name and nameB the caller's text. Strict mode needs exact,
        /// case-sensitive equality.
        /// </summary>
        private static bool EqualsAreaByName(string nameA, string nameB, bool vague)
        {
            if (vague)
            {
                // Vague mode is a case-insensitive prefix test, and an empty caller value never
                // matches. For example, the stored "Abc District" matches "abc" but not
                // "district".
                return nameB.Length > 0 && nameA.ToLower().StartsWith(nameB.ToLower());
            }
            else
            {
                return nameA.Equals(nameB);
            }
        }

        public static Area GetParentArea(long parentId)
        {
            if (AreaMap == null)
                return null;
            foreach (Area a in AreaMap)
            {
                if (a.Id == parentId)
                    return a;
            }
            return null;
        }

        /// <summary>
        /// Returns null only when no area data is loaded; otherwise a possibly empty list of direct
        /// children in cached order.
        /// </summary>
        public static List<Area> GetSubAreas(long parentId)
        {
            if (AreaMap == null)
                return null;
            List<Area> subareas = new List<Area>();
            foreach (Area area in AreaMap)
            {
                if (area.ParentId == parentId)
                    subareas.Add(area);
            }
            return subareas;
        }

        /// <summary>
        /// Recursively builds a nested JSON array for the children of parentId. Each child becomes
        /// an object with id, name, parent_id and type, and every child below type 4 gets an
        /// "areas" array built the same way.
        /// </summary>
        public static Jayrock.Json.JsonArray RetoolAreaJson(long parentId)
        {
            if (AreaMap == null)
                return null;
            List<Area> subareas = GetSubAreas(parentId);
            if (subareas != null)
            {
                //在这个地方还可以动态重组为级联格式的JSON
                //最外层,包括特殊类型
                Jayrock.Json.JsonArray polyzs = new Jayrock.Json.JsonArray();
                // Sorts siblings by ascending Id so the JSON order does not depend on the order of
                // the cached list.
                subareas.Sort(AreaIdCompare);
                foreach (Area area in subareas)
                {
                    Jayrock.Json.JsonObject qugeps = new Jayrock.Json.JsonObject();
                    qugeps.Put("id", area.Id);
                    qugeps.Put("name", area.Name);
                    qugeps.Put("parent_id", area.ParentId);
                    qugeps.Put("type", area.Type);
                    polyzs.Add(qugeps);
                }
                for (int i = 0; i < polyzs.Count; i++)
                {
                    Jayrock.Json.JsonObject qugeps = polyzs.GetObject(i);
                    // Type 4 is the leaf level and gets no "areas" key. Higher levels always get
                    // one, which is an empty array when they have no children, because GetSubAreas
                    // returns an empty list once AreaMap is loaded.
                    if (int.Parse(qugeps["type"].ToString()) < 4)
                        qugeps.Put("areas", RetoolAreaJson(long.Parse(qugeps["id"].ToString())));
                }
                return polyzs;
            }
            return null;
        }

        private static int AreaIdCompare(Area a1, Area a2)
        {
            return a1.Id.CompareTo(a2.Id);
        }

        /// <summary>
        /// Online logistics options per trade id; writes go through onlineLogisticsLocker, which
        /// also guards tradeReachableMap.
        /// </summary>
        public static Dictionary<long, List<LogisticsPartner>> tradeOnlineLogisticsMap = null;   //在线物流公司
        private static Object onlineLogisticsLocker = new Object();

        public static List<LogisticsPartner> GetOnlineLogistics(long tradeId)
        {
            lock (onlineLogisticsLocker)
            {
                if (tradeOnlineLogisticsMap == null)
                    return null;
                if (tradeOnlineLogisticsMap.ContainsKey(tradeId))
                    return tradeOnlineLogisticsMap[tradeId];
            }
            return null;
        }

        /// <summary>
        /// Creates the map on first use. For an existing trade, a non-null list replaces the entry
        /// and null removes it. For a new trade the list is added as given, even when it is null.
        /// </summary>
        public static void SetOnlineLogistics(long tradeId, List<LogisticsPartner> logistics)
        {
            lock (onlineLogisticsLocker)
            {
                if (tradeOnlineLogisticsMap == null)
                    tradeOnlineLogisticsMap = new Dictionary<long, List<LogisticsPartner>>();
                // Because of that asymmetry, a first call with null stores a null entry, so
                // ExistTradeOnlineLogistics then reports true while GetOnlineLogistics returns
                // null.
                if (tradeOnlineLogisticsMap.ContainsKey(tradeId))
                {
                    if (logistics != null)
                        tradeOnlineLogisticsMap[tradeId] = logistics;
                    else
                        tradeOnlineLogisticsMap.Remove(tradeId);
                }
                else
                    tradeOnlineLogisticsMap.Add(tradeId, logistics);
            }
        }

        public static bool ExistTradeOnlineLogistics(long tradeId)
        {
            return tradeOnlineLogisticsMap != null && tradeOnlineLogisticsMap.ContainsKey(tradeId);
        }

        /// <summary>
        /// Reachability flags keyed by the trade id followed by the company text.
        /// </summary>
        public static Dictionary<string, bool> tradeReachableMap = null;   //订单的可达物流公司
        public static void SetTradeReachable(long tradeId, string company, bool reachable)
        {
            lock (onlineLogisticsLocker)
            {
                if (tradeReachableMap == null)
                    tradeReachableMap = new Dictionary<string, bool>();
                // The key is plain string concatenation, so trade 123 with company "ABC" is stored
                // under "123ABC"; the Exist and IsReachable checks build the key the same way.
                tradeReachableMap[tradeId + company] = reachable;
            }
        }

        public static bool ExistTradeReachable(long tradeId, string company)
        {
            return tradeReachableMap != null && tradeReachableMap.ContainsKey(tradeId + company);
        }

        public static bool IsReachable(long tradeId, string company)
        {
            // False both when the pair was never recorded and when it was recorded as unreachable;
            // use ExistTradeReachable to tell the two apart.
            return tradeReachableMap != null && tradeReachableMap.ContainsKey(tradeId + company) && tradeReachableMap[tradeId + company];
        }

        private static long timeEquationMs = 0;
        public static long TimeEquationMs
        {
            set { timeEquationMs = value; }
            get { return timeEquationMs; }
        }

        /// <summary>
        /// Local time shifted back by TimeEquationMs. For example, an offset of 1500 turns a local
        /// clock reading of 12:00:01.500 into 12:00:00.000, and a negative offset moves the result
        /// later.
        /// </summary>
        public static DateTime SystemTime
        {
            get
            {
                return DateTime.Now.AddMilliseconds(-TimeEquationMs);
            }
        }

        private static List<AreaLogistics> areaLogisticsMap = null;
        public static List<AreaLogistics> AreaLogisticsMap
        {
            get { return AppCache.areaLogisticsMap; }
            set { AppCache.areaLogisticsMap = value; }
        }

        /// <summary>
        /// 快递运费模板
        /// </summary>
        private static List<DeliveryTemplate> deliveryTemplates = null;
        public static List<DeliveryTemplate> DeliveryTemplates
        {
            get { return AppCache.deliveryTemplates; }
            set { AppCache.deliveryTemplates = value; }
        }

        /// <summary>
        /// Narrows the templates to those serving the company and destination area, then picks one
        /// by piece count, then by weight, and otherwise takes the last candidate.
        /// </summary>
        public static DeliveryTemplate MatchDeliveryTemplate(string logisticsCompany, string area, int count, double totalWeight)
        {
            if (DeliveryTemplates != null && area != null)
            {
                List<DeliveryTemplate> lists = new List<DeliveryTemplate>();
                foreach (DeliveryTemplate db in DeliveryTemplates)
                {
                    // A template serves a company when Companies contains the company name
                    // followed by a colon, and an area when DestAreas contains the area text
                    // anywhere. An empty area passes the outer null check but matches no template,
                    // so the result is null.
                    if (db.Companies.IndexOf(logisticsCompany + ":") >= 0 && !string.IsNullOrEmpty(area) && db.DestAreas.IndexOf(area) >= 0)
                    {
                        lists.Add(db);
                    }
                }
                if (lists.Count > 0)
                {
                    //优先按件数匹配
                    foreach (DeliveryTemplate db in lists)
                    {
                        // The first piece-priced template (Valuation 0) whose StartStandards the
                        // count reaches wins. For example, a count of 2 misses a template starting
                        // at 3.
                        if (db.Valuation == 0 && count >= db.StartStandards)
                        {
                            return db;
                        }
                    }
                    //再按重量匹配
                    foreach (DeliveryTemplate db in lists)
                    {
                        // Weight-priced templates (Valuation 1) are tried only after no
                        // piece-priced one qualified. For example, a total weight of 2.5 qualifies
                        // for a template with StartStandards 2.0.
                        if (db.Valuation == 1 && totalWeight >= db.StartStandards)
                        {
                            return db;
                        }
                    }
                    //最后返回首重
                    return lists[lists.Count - 1];
                }
            }
            return null;
        }

        /// <summary>
        /// One API client per shop nick, guarded by locking the dictionary itself. SetTopClient and
        /// ClearTopClients replace or drop entries so the next GetTopClient builds a new one.
        /// </summary>
        private static Dictionary<String, TopClient> topClients = new Dictionary<String, TopClient>();
        public static TopClient GetTopClient(String nick)
        {
            lock (topClients)
            {
                // A cached client is returned as is, so credential changes on the shop status take
                // effect only after the entry is removed or replaced.
                if (topClients.ContainsKey(nick))
                    return topClients[nick];
                TaobaoStatus status = FindTaobaoStatus(nick);
                String appKey;
                String appSecret;
                String sessionKey = null;
                if (status != null)
                {
                    // A shop with a blank AppKey uses the application's default key and secret
                    // with the shop's own session key. An unknown nick gets the defaults with a
                    // null session key, and that client is cached too.
                    if (status.AppKey.Trim().Length <= 0)
                    {
                        appKey = Properties.Settings.Default.TopAppkey;
                        appSecret = Utility.TOP_APPSECRET;
                        sessionKey = status.SessionKey;
                    }
                    else
                    {
                        appKey = status.AppKey;
                        appSecret = status.AppSecret;
                        sessionKey = status.SessionKey;
                    }
                }
                else
                {
                    appKey = Properties.Settings.Default.TopAppkey;
                    appSecret = Utility.TOP_APPSECRET;
                }
                TopClient client = new TopClient(appKey, appSecret, sessionKey);
                topClients[nick] = client;
                return client;
            }
        }

        /// <summary>
        /// A null client removes the nick's entry instead of storing null, so the next GetTopClient
        /// call rebuilds the client from the current shop status.
        /// </summary>
        public static void SetTopClient(String nick, TopClient client)
        {
            lock (topClients)
            {
                if (client != null)
                    topClients[nick] = client;
                else
                    topClients.Remove(nick);
            }
        }

        public static void ClearTopClients()
        {
            lock (topClients)
            {
                topClients.Clear();
            }
        }

        /// <summary>
        /// Shop titles per nick, with no locking. A title stored as null makes ExistShopTitle true
        /// while GetShopTitle still returns null.
        /// </summary>
        private static Dictionary<String, String> shopTitleMap = new Dictionary<String, String>();
        public static String GetShopTitle(String nick)
        {
            if (shopTitleMap.ContainsKey(nick))
                return shopTitleMap[nick];
            return null;
        }

        public static void SetShopTitle(String nick, String title)
        {
            // The indexer adds or overwrites, so setting the same nick twice keeps the latest
            // title without throwing.
            shopTitleMap[nick] = title;
        }

        public static bool ExistShopTitle(String nick)
        {
            return shopTitleMap.ContainsKey(nick);
        }

        private static String ipAddress = String.Empty;
        public static string IpAddress
        {
            set { ipAddress = value; }
            get { return ipAddress; }
        }
    }
}
