// Stands in for the backend's ProductService, CategoryService, WareHouseService, CompanyService and
// DeliveryTemplateService: the organisation's master data as the client sends it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class Api
    {
        // Categories and brands share one table: categories hang under root 1, brands under root 2
        // (the roots themselves are not stored; ids start at 3).
        static int Root(JObject c, List<JObject> all)
        {
            for (int i = 0; c != null && i < 50; i++)
            {
                int parent = (int)N(c["ParentId"]);
                if (parent <= 2) return parent;
                c = all.FirstOrDefault(x => (int)N(x["CategoryId"]) == parent);
            }
            return 0;
        }

        static JArray CategoryList(bool brands)
        {
            List<JObject> all = Db.All("Category");
            return new JArray(all.Where(c => Root(c, all) == (brands ? 2 : 1)));
        }

        static List<int> SubCategories(int id)
        {
            List<JObject> all = Db.All("Category");
            List<int> ids = new List<int> { id };
            for (int i = 0; i < ids.Count; i++)
            {
                ids.AddRange(all.Where(c => (int)N(c["ParentId"]) == ids[i]).Select(c => (int)N(c["CategoryId"])));
            }
            return ids;
        }

        public JArray CategoryService_GetProductCategoryList() { return CategoryList(false); }

        public JArray CategoryService_GetProductBrandList() { return CategoryList(true); }

        // No product templates are kept: the program sends none.
        public string CategoryService_GetProductTemplateList() { return "[]"; }

        // Path runs from 0 through the ancestors to the category itself ("0-1-3-17").
        static void SaveCategory(JObject c)
        {
            List<JObject> all = Db.All("Category");
            int parentId = (int)N(c["ParentId"]);
            if (parentId <= 0) throw new Fail("51", "缺少上级类别");
            JObject parent = all.FirstOrDefault(x => (int)N(x["CategoryId"]) == parentId);
            if (parentId > 2 && parent == null) throw new Fail("51", "上级类别不存在");
            c["OrganId"] = OrganId;
            c["ParentName"] = parent == null ? (parentId == 1 ? "产品类别" : "产品品牌") : parent["CategoryName"];
            long id = Save("Category", c, "CategoryId", 3);
            c["Path"] = (parent == null ? "0-" + parentId : (string)parent["Path"]) + "-" + id;
            Db.Put("Category", id, c);
        }

        public string CategoryService_Create()
        {
            JObject c = Obj(1);
            if (string.IsNullOrEmpty(S(c["CategoryName"]))) throw new Fail("51", "类别名称不能为空");
            c["CategoryId"] = 0;
            SaveCategory(c);
            return S(c["CategoryId"]);
        }

        public string CategoryService_Modify()
        {
            JObject c = Obj(1);
            JObject old = Db.Get("Category", Id(c["CategoryId"]));
            if (old == null) throw new Fail("51", "类别不存在");
            old.Merge(c);
            if (SubCategories((int)Id(old["CategoryId"])).Contains((int)N(old["ParentId"]))) throw new Fail("51", "不能移到自己的下级类别");
            SaveCategory(old);
            return string.Empty;
        }

        public string CategoryService_Delete()
        {
            int id = (int)L(1);
            if (Db.All("Category").Any(c => (int)N(c["ParentId"]) == id)) throw new Fail("51", "请先删除该类别下的子类别");
            if (Db.All("Product").Any(p => (int)N(p["CategoryId"]) == id)) throw new Fail("51", "该类别下还有产品，不能删除");
            Db.Del("Category", id);
            return string.Empty;
        }

        // Products, with their SKUs (SkuItems) and kit lines (ComponentList) kept inside the product.
        static JObject ProductList(int categoryId, bool withSkus)
        {
            List<int> categories = categoryId > 0 ? SubCategories(categoryId) : null;
            List<JObject> stocks = Db.All("Stock");
            JArray data = new JArray();
            foreach (JObject p in Db.All("Product"))
            {
                if (categories != null && !categories.Contains((int)N(p["CategoryId"]))) continue;
                if (!withSkus) p.Remove("SkuItems");
                if (N(p["IsComponent"]) == 0)
                {
                    p["CurrStock"] = stocks.Where(s => Id(s["ItemId"]) == Id(p["ItemId"])).Sum(s => N(s["EndNum"]));
                }
                data.Add(p);
            }
            return new JObject { ["Data"] = data, ["Records"] = data.Count };
        }

        public JObject ProductService_GetProductListIncludeSku() { return ProductList((int)L(2), true); }

        public JObject ProductService_GetProductsNoStock() { return ProductList((int)L(2), false); }

        // All SKUs; param2 "1" includes those of disabled products.
        public JArray ProductService_GetSkuList()
        {
            bool all = P(2) == "1";
            return new JArray(Db.All("Product").Where(p => all || S(p["Enable"]) != "0")
                .SelectMany(p => p["SkuItems"] is JArray ? p["SkuItems"].Children<JObject>() : Enumerable.Empty<JObject>()));
        }

        // All kit lines.
        public JArray ProductService_GetComponentList()
        {
            return new JArray(Db.All("Product").SelectMany(p => p["ComponentList"] is JArray ? p["ComponentList"].Children<JObject>() : Enumerable.Empty<JObject>()));
        }

        static JObject GetProduct(long itemId)
        {
            JObject p = Db.Get("Product", itemId);
            if (p == null) throw new Fail("51", "产品不存在或已被删除：" + itemId);
            return p;
        }

        // SKUs and kit lines get the product's id, each new SKU an id of its own.
        static void SaveProduct(JObject p)
        {
            p["OrganId"] = OrganId;
            long itemId = Save("Product", p, "ItemId");
            if (p["SkuItems"] is JArray)
            {
                foreach (JObject sku in p["SkuItems"].Children<JObject>())
                {
                    sku["ItemId"] = itemId;
                    sku["OrganId"] = OrganId;
                    if (Id(sku["SkuId"]) <= 0) sku["SkuId"] = Db.Next("Sku", 1);
                }
            }
            if (p["ComponentList"] is JArray)
            {
                foreach (JObject c in p["ComponentList"].Children<JObject>())
                {
                    c["ItemId"] = itemId;
                    c["OrganId"] = OrganId;
                }
            }
            Db.Put("Product", itemId, p);
        }

        // A product may carry stock: importers write "text:warehouse,specProps,quantity;..." into Note, or (SKU
        // mode) each SkuItem's Stock with the warehouse id in TaobaoId, which then takes the binding given (bound).
        static readonly Regex openingEntry = new Regex(@"^(\d+),(.*),(-?[\d.]+)$", RegexOptions.Singleline);

        JArray OpeningStock(JObject p, JToken bound)
        {
            JArray lines = new JArray();
            string note = S(p["Note"]);
            int colon = note == null ? -1 : note.IndexOf(':');
            if (colon >= 0)
            {
                string[] entries = note.Substring(colon + 1).Split(';');
                List<Match> found = entries.Select(x => openingEntry.Match(x)).ToList();
                if (entries.Length > 0 && found.All(m => m.Success))
                {
                    foreach (Match m in found)
                    {
                        lines.Add(new JObject
                        {
                            ["WareHouseId"] = int.Parse(m.Groups[1].Value), ["SpecProps"] = m.Groups[2].Value.Length > 0 ? m.Groups[2].Value : null,
                            ["Num"] = double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)
                        });
                    }
                    p["Note"] = note.Substring(0, colon);
                }
            }
            long wh = Id(p["TaobaoId"]);
            if (p["SkuItems"] is JArray && wh > 0 && Db.Get("WareHouse", wh) != null)
            {
                foreach (JObject sku in p["SkuItems"].Children<JObject>())
                {
                    lines.Add(new JObject { ["WareHouseId"] = wh, ["SkuCode"] = sku["SkuCode"], ["Num"] = N(sku["Stock"]) });
                    sku.Remove("Stock");
                }
                p["TaobaoId"] = bound;
            }
            return lines;
        }

        // The carried stock goes in as an audited form per warehouse: a new product's as 其他入库 (期初库存), a
        // modified product's (刷新规格到本地, the SKU-mode switch, an import over it) as 库存盘点 that counts the
        // product there anew, its other stock in that warehouse to 0.
        void StockForms(JObject p, JArray lines, bool count)
        {
            long item = Id(p["ItemId"]);
            foreach (var byWareHouse in lines.Children<JObject>().Where(x => count || N(x["Num"]) != 0).GroupBy(x => (int)N(x["WareHouseId"])))
            {
                List<JObject> counted = byWareHouse.ToList();
                if (count)
                {
                    counted.AddRange(Db.All("Stock").Where(s => Id(s["WareHouseId"]) == byWareHouse.Key && Id(s["ItemId"]) == item && N(s["EndNum"]) != 0
                        && !byWareHouse.Any(x => SameStock(s, item, Empty(x["SkuCode"]), Empty(x["SpecProps"])))).Select(s => new JObject { ["SkuCode"] = Empty(s["SkuCode"]), ["SpecProps"] = Empty(s["SpecProps"]), ["Num"] = 0 }));
                }
                JObject form = new JObject
                {
                    ["Code"] = (count ? "IA" : "QTRK") + DateTime.Now.ToString("yyyyMM"), ["SBCID"] = count ? StockTake : 8, ["SBCName"] = count ? "库存盘点" : "其他入库", ["IOType"] = 1, ["TradeType"] = 1,
                    ["TargetWAID"] = byWareHouse.Key, ["OldWAID"] = 0, ["CreateDate"] = Now(), ["Note"] = count ? "刷新库存" : "期初库存", ["OperatorId"] = User["UserId"],
                    ["Items"] = new JArray(counted.Select(x => new JObject
                    {
                        ["ItemId"] = item, ["ItemName"] = p["Name"], ["IsComponent"] = 0, ["SkuCode"] = x["SkuCode"], ["SpecProps"] = x["SpecProps"],
                        ["Num"] = x["Num"], ["Price"] = N(p["Cost"]), ["Money"] = N(x["Num"]) * N(p["Cost"])
                    }))
                };
                SaveForm(form);
                Apply(form);
            }
        }

        public string ProductService_Create()
        {
            JObject p = Obj(1);
            if (string.IsNullOrEmpty(S(p["Name"]))) throw new Fail("51", "产品名称不能为空");
            p["ItemId"] = 0;
            p["Created"] = Now();
            JArray opening = OpeningStock(p, 0);
            SaveProduct(p);
            StockForms(p, opening, false);
            return S(p["ItemId"]);
        }

        // The reply is the product as stored. A kit edited without touching its lines comes with ComponentList null:
        // it keeps the lines it has. Stock it carries replaces its stock; it keeps its binding.
        public JObject ProductService_Modify()
        {
            JObject p = Obj(1), old = GetProduct(Id(p["ItemId"]));
            p["Created"] = old["Created"];
            if (!(p["ComponentList"] is JArray)) p["ComponentList"] = old["ComponentList"];
            JArray carried = OpeningStock(p, Id(old["TaobaoId"]));
            SaveProduct(p);
            StockForms(p, carried, true);
            return p;
        }

        // Replies with the ids deleted; their stock rows go with them.
        public string ProductService_Delete()
        {
            List<long> done = new List<long>();
            foreach (long id in Ids(Need(1)))
            {
                if (Db.Get("Product", id) == null) continue;
                Db.Del("Product", id);
                foreach (JObject s in Db.All("Stock").Where(s => Id(s["ItemId"]) == id)) Db.Del("Stock", Id(s["StockId"]));
                done.Add(id);
            }
            if (done.Count == 0) throw new Fail("20", "删除失败，产品不存在");
            return string.Join(",", done);
        }

        public string ProductService_MoveTo()
        {
            int categoryId = (int)L(2);
            if (Db.Get("Category", categoryId) == null) throw new Fail("51", "类别不存在");
            List<long> done = new List<long>();
            foreach (long id in Ids(Need(1)))
            {
                JObject p = Db.Get("Product", id);
                if (p == null) continue;
                p["CategoryId"] = categoryId;
                Db.Put("Product", id, p);
                done.Add(id);
            }
            if (done.Count == 0) throw new Fail("20", "转移失败，产品不存在");
            return string.Join(",", done);
        }

        // Bind(itemId, taobao item id, outer id); "0" and "" unbind. Replies the item id.
        public string ProductService_Bind()
        {
            JObject p = GetProduct(L(1));
            p["TaobaoId"] = L(2);
            p["OuterId"] = P(3) ?? string.Empty;
            Db.Put("Product", Id(p["ItemId"]), p);
            return S(p["ItemId"]);
        }

        public string ProductService_BindSyncStockOption()
        {
            JObject p = GetProduct(L(1));
            p["TaobaoId"] = L(2);
            p["OuterId"] = P(3) ?? string.Empty;
            p["SyncStockToTaobao"] = string.IsNullOrEmpty(P(4)) ? null : (JToken)bool.Parse(P(4));
            p["TbVirtualNum"] = string.IsNullOrEmpty(P(5)) ? null : (JToken)int.Parse(P(5));
            Db.Put("Product", Id(p["ItemId"]), p);
            return S(p["ItemId"]);
        }

        // "itemId,taobaoId,outerId,True|False|,virtual number|".
        public string ProductService_GetSyncStockInfo()
        {
            JObject p = GetProduct(L(1));
            JToken sync = p["SyncStockToTaobao"];
            return string.Join(",", S(p["ItemId"]), Id(p["TaobaoId"]), S(p["OuterId"]) ?? "",
                sync == null || sync.Type == JTokenType.Null ? "" : ((bool)sync ? "True" : "False"), S(p["TbVirtualNum"]) ?? "");
        }

        // One SKU from an Excel sheet: replaces the product's SKU with the same code, or is added.
        public string ProductService_ImportSku()
        {
            JObject sku = Obj(1);
            JObject p = GetProduct(Id(sku["ItemId"]));
            JArray skus = p["SkuItems"] as JArray ?? new JArray();
            JObject old = skus.Children<JObject>().FirstOrDefault(s => S(s["SkuCode"]) == S(sku["SkuCode"]));
            if (old != null)
            {
                sku["SkuId"] = old["SkuId"];
                old.Replace(sku);
            }
            else
            {
                skus.Add(sku);
            }
            p["SkuItems"] = skus;
            SaveProduct(p);
            return S(sku["SkuId"]);
        }

        // ResetCost(itemId, cost): the product's unit cost from now on.
        public string ProductService_ResetCost()
        {
            JObject p = GetProduct(L(1));
            double cost;
            if (!double.TryParse(Need(2), NumberStyles.Float, CultureInfo.InvariantCulture, out cost)) throw new Fail("51", "无效的成本价：" + P(2));
            p["Cost"] = cost;
            Db.Put("Product", Id(p["ItemId"]), p);
            return string.Empty;
        }

        static readonly string[] batchFields = { "Brand", "Cost", "MaxStock", "MinStock", "Note", "Price1", "Price2", "Shelf", "TbVirtualNum", "Weight" };

        JToken BatchValue(string field, string value)
        {
            if (!batchFields.Contains(field)) throw new Fail("52", "该字段不允许批量修改：" + field);
            if (field == "Brand" || field == "Note" || field == "Shelf") return value ?? string.Empty;
            if (string.IsNullOrWhiteSpace(value) || value == "不限") return JValue.CreateNull();
            double d;
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new Fail("51", "无效的数值：" + value);
            return field == "TbVirtualNum" ? new JValue((int)d) : new JValue(d);
        }

        // Replies the number of products changed.
        int BatchUpdate(bool skus)
        {
            string field = Need(2);
            JToken value = BatchValue(field, P(3));
            int n = 0;
            foreach (long id in Ids(Need(1)))
            {
                JObject p = Db.Get("Product", id);
                if (p == null) continue;
                if (skus && p["SkuItems"] is JArray)
                {
                    foreach (JObject s in p["SkuItems"].Children<JObject>()) s[field] = value.DeepClone();
                }
                else if (!skus)
                {
                    p[field] = value.DeepClone();
                }
                Db.Put("Product", id, p);
                n++;
            }
            return n;
        }

        public int ProductService_BatchUpdateProducts() { return BatchUpdate(false); }

        public int ProductService_BatchUpdateProductSkus() { return BatchUpdate(true); }

        // Warehouses; Total is the stock they hold.
        static JArray WareHouseList(bool totals)
        {
            List<JObject> stocks = totals ? Db.All("Stock") : null;
            JArray list = new JArray();
            foreach (JObject w in Db.All("WareHouse"))
            {
                if (totals) w["Total"] = stocks.Where(s => Id(s["WareHouseId"]) == Id(w["WareHouseId"])).Sum(s => N(s["EndNum"]));
                list.Add(w);
            }
            return list;
        }

        public JArray WareHouseService_GetList() { return WareHouseList(P(2) == "true"); }

        public string WareHouseService_Create()
        {
            JObject w = Obj(1);
            if (string.IsNullOrEmpty(S(w["Name"]))) throw new Fail("51", "仓库名称不能为空");
            if (Db.All("WareHouse").Any(x => S(x["Name"]) == S(w["Name"]))) throw new Fail("51", "仓库名称已存在");
            w["WareHouseId"] = 0;
            w["OrganId"] = OrganId;
            return Save("WareHouse", w, "WareHouseId").ToString();
        }

        public string WareHouseService_Modify()
        {
            JObject w = Obj(1);
            w.Remove("Total");
            Update("WareHouse", w, "WareHouseId");
            return string.Empty;
        }

        public string WareHouseService_Delete()
        {
            long id = L(1);
            if (Db.All("Stock").Any(s => Id(s["WareHouseId"]) == id && N(s["EndNum"]) != 0)) throw new Fail("51", "该仓库还有库存，不能删除");
            if (Db.Get("WareHouse", id) == null) throw new Fail("51", "仓库不存在");
            Db.Del("WareHouse", id);
            return string.Empty;
        }

        // Customers (Type 1) and suppliers (Type 2); "3" lists both.
        public JArray CompanyService_GetList()
        {
            string type = Need(1);
            return new JArray(Db.All("Company").Where(c => type == "3" || S(c["Type"]) == type));
        }

        public string CompanyService_Create()
        {
            JObject c = Obj(1);
            if (string.IsNullOrEmpty(S(c["FullName"]))) throw new Fail("51", "单位名称不能为空");
            c["CompanyId"] = 0;
            c["OrganId"] = OrganId;
            return Save("Company", c, "CompanyId").ToString();
        }

        public string CompanyService_Modify()
        {
            Update("Company", Obj(1), "CompanyId");
            return string.Empty;
        }

        public string CompanyService_Delete()
        {
            List<long> done = Ids(Need(1)).Where(id => Db.Get("Company", id) != null).ToList();
            if (done.Count == 0) throw new Fail("20", "删除失败，单位不存在");
            done.ForEach(id => Db.Del("Company", id));
            return string.Join(",", done);
        }

        // Freight templates.
        public JArray DeliveryTemplateService_GetList() { return new JArray(Db.All("DeliveryTemplate")); }

        public string DeliveryTemplateService_Create()
        {
            JObject t = Obj(1);
            t["TemplateId"] = 0;
            t["CreateDate"] = Now();
            return Save("DeliveryTemplate", t, "TemplateId").ToString();
        }

        public string DeliveryTemplateService_Modify()
        {
            Update("DeliveryTemplate", Obj(1), "TemplateId");
            return string.Empty;
        }

        public string DeliveryTemplateService_Delete()
        {
            if (Delete("DeliveryTemplate", Need(1)) == 0) throw new Fail("51", "模板不存在");
            return string.Empty;
        }
    }
}
