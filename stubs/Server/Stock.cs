// Stands in for the backend's StockService: stock forms (in, out, transfer, stocktake) that change the stock
// rows and write the stock log when audited, the stock queries, and the reports computed from audited forms.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class Api
    {
        const int StockTake = 6;

        // Forms travel as Base64 of gzip of UTF-8 JSON.
        static string Gunzip(string base64)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        // Spec props are XML (<SaleProps><Prop Name="颜色" Value="红" /></SaleProps>); they are compared by
        // their name/value pairs, as the client writes the XML in more than one way.
        static string SpecKey(string xml)
        {
            if (string.IsNullOrEmpty(xml)) return string.Empty;
            try
            {
                return string.Join("|", XElement.Parse(xml).Descendants("Prop").Select(p => (string)p.Attribute("Name") + "=" + (string)p.Attribute("Value")));
            }
            catch (System.Xml.XmlException)
            {
                return xml;
            }
        }

        static string Empty(JToken t)
        {
            string s = S(t);
            return string.IsNullOrEmpty(s) ? null : s;
        }

        static bool SameStock(JObject s, long item, string sku, string spec)
        {
            return Id(s["ItemId"]) == item && (Empty(s["SkuCode"]) ?? "") == (sku ?? "") && SpecKey(S(s["SpecProps"])) == SpecKey(spec);
        }

        // The stock lines of a form: a kit line (IsComponent 1) stands for its component lines.
        class Line
        {
            public long Item;
            public string Sku, Spec, Name;
            public double Num;
        }

        static IEnumerable<Line> Lines(JObject form)
        {
            foreach (JObject d in Items(form))
            {
                if (N(d["IsComponent"]) == 1)
                {
                    JObject kit = GetProduct(Id(d["ItemId"]));
                    foreach (JObject c in (kit["ComponentList"] as JArray ?? new JArray()).Children<JObject>())
                    {
                        JObject p = Db.Get("Product", Id(c["CompItemId"]));
                        yield return new Line { Item = Id(c["CompItemId"]), Sku = Empty(c["SkuCode"]), Spec = Empty(c["SpecProps"]), Num = N(d["Num"]) * N(c["Count"]), Name = p == null ? S(c["CompItemId"]) : S(p["Name"]) };
                    }
                }
                else
                {
                    yield return new Line { Item = Id(d["ItemId"]), Sku = Empty(d["SkuCode"]), Spec = Empty(d["SpecProps"]), Num = N(d["Num"]), Name = S(d["ItemName"]) ?? S((Db.Get("Product", Id(d["ItemId"])) ?? new JObject())["Name"]) };
                }
            }
        }

        static IEnumerable<JObject> Items(JObject form)
        {
            return form["Items"] is JArray ? form["Items"].Children<JObject>() : Enumerable.Empty<JObject>();
        }

        // Stock row of item/sku/spec in a warehouse, made (and listed) when missing.
        static JObject StockRow(List<JObject> stocks, long wh, long item, string sku, string spec)
        {
            JObject s = stocks.FirstOrDefault(x => Id(x["WareHouseId"]) == wh && SameStock(x, item, sku, spec));
            if (s == null)
            {
                s = new JObject { ["StockId"] = 0, ["ItemId"] = item, ["WareHouseId"] = wh, ["SkuCode"] = sku, ["SpecProps"] = spec, ["BeginNum"] = 0, ["EndNum"] = 0 };
                stocks.Add(s);
            }
            return s;
        }

        // Unit cost now: the SKU's cost when the line names one, else the product's.
        static double UnitCost(long item, string sku)
        {
            JObject p = Db.Get("Product", item);
            if (p == null) return 0;
            JObject s = sku == null || !(p["SkuItems"] is JArray) ? null : p["SkuItems"].Children<JObject>().FirstOrDefault(x => S(x["SkuCode"]) == sku);
            return N((s ?? p)["Cost"]);
        }

        // Audits a form: moves the stock by its type (IOType 1 in to TargetWAID, 2 out of it, 3 from OldWAID
        // to TargetWAID; SBCID 6 stocktake sets the counted quantity) and logs each line. With
        // DeniedNegativeStock on, a line that would leave less than 0 refuses the whole form: the StockError
        // is returned and nothing changes.
        static JObject Apply(JObject form)
        {
            List<JObject> stocks = Db.All("Stock");
            int io = (int)N(form["IOType"]), type = (int)N(form["SBCID"]);
            long target = Id(form["TargetWAID"]), old = Id(form["OldWAID"]);
            bool denyNegative = Setting("DeniedNegativeStock", "0") == "1";
            bool averageCost = Setting("WeightedAverageCost", "1") == "1";
            List<JObject> logs = new List<JObject>();
            foreach (Line line in Lines(form))
            {
                double num = line.Num;
                if (type == StockTake)
                {
                    JObject s = StockRow(stocks, target, line.Item, line.Sku, line.Spec);
                    num = line.Num - N(s["EndNum"]);
                    // The counted line keeps the stock it replaced (Note1), which the stocktake view shows.
                    JObject d = Items(form).FirstOrDefault(x => Id(x["ItemId"]) == line.Item && Empty(x["SkuCode"]) == line.Sku && Empty(x["SpecProps"]) == line.Spec);
                    if (d != null) d["Note1"] = N(s["EndNum"]).ToString();
                    s["EndNum"] = line.Num;
                }
                else if (io == 1 || io == 3)
                {
                    JObject s = StockRow(stocks, target, line.Item, line.Sku, line.Spec);
                    if (type == 1 && averageCost) AverageCost(line, stocks, form);
                    s["EndNum"] = N(s["EndNum"]) + num;
                }
                if (io == 2 || io == 3)
                {
                    JObject s = StockRow(stocks, io == 2 ? target : old, line.Item, line.Sku, line.Spec);
                    double before = N(s["EndNum"]);
                    if (denyNegative && num > 0 && before - num < 0)
                    {
                        return new JObject
                        {
                            ["StockFormCode"] = form["Code"], ["Message"] = "库存不足", ["ProductName"] = line.Name + (line.Sku == null ? "" : "(" + line.Sku + ")"),
                            ["MinStock"] = 0, ["MaxStock"] = 0, ["CurrSock"] = before, ["Request"] = num
                        };
                    }
                    s["EndNum"] = before - num;
                }
                logs.Add(new JObject
                {
                    ["SBID"] = form["SBID"], ["Code"] = form["Code"], ["SBCID"] = type, ["SBCName"] = form["SBCName"], ["IOType"] = io,
                    ["OldWAID"] = old, ["TargetWAID"] = target, ["Company"] = form["Company"], ["Master"] = form["Master"], ["Num"] = num,
                    ["OperatorId"] = form["OperatorId"], ["OrganId"] = form["OrganId"], ["CreateDate"] = form["CreateDate"],
                    ["ItemId"] = line.Item, ["SkuCode"] = line.Sku, ["SpecProps"] = line.Spec
                });
            }
            foreach (JObject s in stocks) Save("Stock", s, "StockId");
            foreach (JObject log in logs) Save("Log", log, "LogId");
            // Out lines keep the cost they leave at.
            foreach (JObject d in Items(form).Where(d => io == 2 && N(d["Cost"]) == 0))
            {
                d["Cost"] = N(d["Num"]) * UnitCost(Id(d["ItemId"]), Empty(d["SkuCode"]));
            }
            form["IsAudit"] = "1";
            Db.Put("Form", Id(form["SBID"]), form);
            return null;
        }

        // Purchase in with WeightedAverageCost: cost = (stock × cost + quantity × price) / (stock + quantity).
        static void AverageCost(Line line, List<JObject> stocks, JObject form)
        {
            JObject d = Items(form).FirstOrDefault(x => Id(x["ItemId"]) == line.Item && Empty(x["SkuCode"]) == line.Sku);
            JObject p = Db.Get("Product", line.Item);
            if (d == null || p == null || N(d["IsComponent"]) == 1) return;
            double price = N(d["DiscountPrice"]) > 0 ? N(d["DiscountPrice"]) : N(d["Price"]);
            JObject sku = line.Sku != null && p["SkuItems"] is JArray ? p["SkuItems"].Children<JObject>().FirstOrDefault(x => S(x["SkuCode"]) == line.Sku) : null;
            double stock = stocks.Where(s => Id(s["ItemId"]) == line.Item && (sku == null || Empty(s["SkuCode"]) == line.Sku)).Sum(s => N(s["EndNum"]));
            JObject target = sku ?? p;
            if (stock + line.Num > 0 && stock >= 0)
            {
                target["Cost"] = Math.Round((stock * N(target["Cost"]) + line.Num * price) / (stock + line.Num), 4);
                Db.Put("Product", line.Item, p);
            }
        }

        // Takes an audit back: each log line of the form is reversed and removed.
        static void Unapply(JObject form)
        {
            List<JObject> stocks = Db.All("Stock");
            foreach (JObject log in Db.All("Log").Where(l => Id(l["SBID"]) == Id(form["SBID"])))
            {
                long item = Id(log["ItemId"]), target = Id(log["TargetWAID"]), old = Id(log["OldWAID"]);
                string sku = Empty(log["SkuCode"]), spec = Empty(log["SpecProps"]);
                double num = N(log["Num"]);
                int io = (int)N(log["IOType"]);
                JObject s = StockRow(stocks, target, item, sku, spec);
                s["EndNum"] = N(s["EndNum"]) + (io == 2 ? num : -num);
                if (io == 3 && (int)N(log["SBCID"]) != StockTake)
                {
                    JObject o = StockRow(stocks, old, item, sku, spec);
                    o["EndNum"] = N(o["EndNum"]) + num;
                }
                Db.Del("Log", Id(log["LogId"]));
            }
            foreach (JObject s in stocks) Save("Stock", s, "StockId");
            form["IsAudit"] = "0";
            Db.Put("Form", Id(form["SBID"]), form);
        }

        // A new form's Code is the prefix the client sends (type and yyyyMM) plus a running number.
        void SaveForm(JObject form)
        {
            if (!(form["Items"] is JArray) || !form["Items"].Any()) throw new Fail("53", "单据不完整：没有产品明细");
            bool fresh = Id(form["SBID"]) <= 0;
            if (fresh)
            {
                string prefix = S(form["Code"]) ?? "SF";
                form["Code"] = prefix + Db.Next("Code:" + prefix, 1).ToString("0000");
                form["IsAudit"] = "0";
                if (string.IsNullOrEmpty(S(form["OperatorId"]))) form["OperatorId"] = User["UserId"];
            }
            if (string.IsNullOrEmpty(S(form["CreateDate"])) || S(form["CreateDate"]).StartsWith("0001")) form["CreateDate"] = Now();
            form["CreateDate"] = Iso(Date(S(form["CreateDate"])));
            form["Month"] = int.Parse(Date(S(form["CreateDate"])).ToString("yyyyMM"));
            form["OrganId"] = OrganId;
            // A note is kept as text, empty when none was given (the detail views append to it).
            form["Note"] = S(form["Note"]) ?? "";
            form["Num"] = Items(form).Sum(d => N(d["Num"]));
            foreach (JObject d in Items(form)) d["OrganId"] = OrganId;
            Save("Form", form, "SBID");
        }

        bool AutoAudit { get { return Setting("AutoAudit", "1") == "1" && Can(1202); } }

        static JObject GetForm(long sbid)
        {
            JObject f = Db.Get("Form", sbid);
            if (f == null || (S(f["OrganId"]) ?? "").StartsWith("DEL")) throw new Fail("51", "单据不存在或已被删除：" + sbid);
            return f;
        }

        // ImportStocks.aspx, the opening stock from Excel (FrmStockStats, FrmStocktake): StocksJson is the gzipped JSON of
        // Stock rows (ItemId, SkuCode or SpecProps, WareHouseId, EndNum); option "1" first clears the stock of their
        // warehouse; each row sets its stock. The reply is the number of rows, as text.
        public string ImportStocks()
        {
            JArray rows = JArray.Parse(Gunzip(Form["StocksJson"]));
            List<JObject> stocks = Db.All("Stock");
            if (Form["option"] == "1")
            {
                foreach (JObject s in stocks.Where(s => rows.Any(r => Id(r["WareHouseId"]) == Id(s["WareHouseId"])))) s["EndNum"] = 0;
            }
            foreach (JObject r in rows.Children<JObject>())
            {
                StockRow(stocks, Id(r["WareHouseId"]), Id(r["ItemId"]), Empty(r["SkuCode"]), Empty(r["SpecProps"]))["EndNum"] = N(r["EndNum"]);
            }
            foreach (JObject s in stocks) Save("Stock", s, "StockId");
            return rows.Count.ToString();
        }

        // Replies the new SBID; when the audit that follows at once (AutoAudit) is refused, the StockError.
        public string StockService_CreateStockFormWithGzipV2()
        {
            JObject form = Parse(Gunzip(Need(1)));
            form["SBID"] = 0;
            SaveForm(form);
            JObject refused = AutoAudit ? Apply(form) : null;
            return refused != null ? Text(refused) : S(form["SBID"]);
        }

        // param2 "1" when the lines changed. An audited form keeps its lines: only its header changes.
        public string StockService_ModifyStockFormGzipV2()
        {
            JObject form = Parse(Gunzip(Need(1)));
            JObject old = GetForm(Id(form["SBID"]));
            bool audited = S(old["IsAudit"]) == "1";
            if (audited && P(2) == "1") throw new Fail("52", "单据[" + S(old["Code"]) + "]已审核，请先取消审核再修改明细");
            if (audited || P(2) == "0") form["Items"] = old["Items"];
            form["Code"] = old["Code"];
            form["IsAudit"] = old["IsAudit"];
            form["OperatorId"] = old["OperatorId"];
            SaveForm(form);
            return S(form["SBID"]);
        }

        // Refund-in, scrap and exchange-out forms of one after-sale case, audited together (AutoAudit);
        // error 28 tells the client they were saved but wait for an audit.
        public string StockService_CreateRefundAndReplaceFormWithGzipV2()
        {
            JArray forms = JsonConvert.DeserializeObject<JArray>(Gunzip(Need(1)), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            List<JObject> saved = new List<JObject>();
            foreach (JObject form in forms.Children<JObject>().Where(f => Items(f).Any()))
            {
                form["SBID"] = 0;
                SaveForm(form);
                saved.Add(form);
            }
            if (saved.Count == 0) throw new Fail("53", "单据不完整：没有产品明细");
            if (!AutoAudit) throw new Fail("28", "单据提交成功，须管理员审核才生效") { Keep = true };
            Db.Mark();
            foreach (JObject form in saved)
            {
                JObject refused = Apply(form);
                if (refused != null)
                {
                    Db.BackToMark();
                    throw new Fail("28", S(refused["ProductName"]) + " 库存不足，单据须审核才生效") { Keep = true };
                }
            }
            return string.Join(",", saved.Select(f => S(f["SBID"])));
        }

        // AuditStockForm(SBIDs, "1" audit / "0" take back): replies the SBIDs changed, or the StockError of a
        // refused audit (then nothing changes).
        public string StockService_AuditStockForm()
        {
            bool audit = Need(2) == "1";
            List<string> done = new List<string>();
            foreach (long sbid in Ids(Need(1)))
            {
                JObject form = GetForm(sbid);
                if ((S(form["IsAudit"]) == "1") == audit) continue;
                if (audit)
                {
                    JObject refused = Apply(form);
                    if (refused != null) throw new Refuse(refused);
                }
                else
                {
                    Unapply(form);
                }
                done.Add(sbid.ToString());
            }
            return string.Join(",", done);
        }

        // An audited form is taken back first; the form stays, marked deleted (OrganId "DEL…").
        public string StockService_DeleteStockForm()
        {
            List<string> done = new List<string>();
            foreach (long sbid in Ids(Need(1)))
            {
                JObject form = Db.Get("Form", sbid);
                if (form == null || S(form["OrganId"]).StartsWith("DEL")) continue;
                if (S(form["IsAudit"]) == "1") Unapply(form);
                form["OrganId"] = "DEL" + OrganId;
                Db.Put("Form", sbid, form);
                done.Add(sbid.ToString());
            }
            if (done.Count == 0) throw new Fail("20", "删除失败，单据不存在");
            return string.Join(",", done);
        }

        public JObject StockService_GetStockForm() { return Db.Get("Form", L(1)) ?? throw new Fail("51", "单据不存在"); }

        public JArray StockService_GetStockFormDetail() { return (JArray)(Db.Get("Form", L(1)) ?? throw new Fail("51", "单据不存在"))["Items"] ?? new JArray(); }

        static List<JObject> LiveForms()
        {
            return Db.All("Form").Where(f => !(S(f["OrganId"]) ?? "").StartsWith("DEL")).ToList();
        }

        // Source is what the client lists: "京东网店:nick" (Note1:OrderSource), or "实体店", "其他网店".
        static bool FromSource(JObject f, string source)
        {
            return string.IsNullOrEmpty(source) || S(f["Note1"]) + ":" + S(f["OrderSource"]) == source || S(f["Note1"]) == source;
        }

        static bool Like(JToken t, string filter)
        {
            return string.IsNullOrEmpty(filter) || filter == "[null]" || (S(t) ?? "").IndexOf(filter.Replace("＊", "*"), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static bool InWareHouse(JObject f, string wh)
        {
            return string.IsNullOrEmpty(wh) || wh == "0" || S(f["TargetWAID"]) == wh || S(f["OldWAID"]) == wh;
        }

        // Filters in named fields: OperatorId, SBCID, TargetWAID, BeginDate, EndDate, Code, ItemIds, Master,
        // Company, Source, AuditType ("0" pending only). Newest first, without lines.
        public JObject StockService_GetStockFormList()
        {
            int page = Math.Max(1, (int)L(2)), size = Math.Max(1, (int)L(3));
            Func<string, string> q = key => string.IsNullOrEmpty(Form[key]) ? null : Form[key];
            DateTime begin = q("BeginDate") == null ? DateTime.MinValue : Date(q("BeginDate"));
            DateTime end = q("EndDate") == null ? DateTime.MaxValue : Date(q("EndDate"), true);
            List<long> itemIds = q("ItemIds") == null ? null : Ids(q("ItemIds"));
            List<JObject> forms = LiveForms().Where(f =>
                (q("OperatorId") == null || S(f["OperatorId"]) == q("OperatorId"))
                && (q("SBCID") == null || S(f["SBCID"]) == q("SBCID"))
                && InWareHouse(f, q("TargetWAID"))
                && Date(S(f["CreateDate"])) >= begin && Date(S(f["CreateDate"])) <= end
                && Like(f["Code"], q("Code")) && Like(f["Master"], q("Master")) && Like(f["Company"], q("Company"))
                && FromSource(f, q("Source"))
                && (q("AuditType") != "0" || S(f["IsAudit"]) != "1")
                && (itemIds == null || Items(f).Any(d => itemIds.Contains(Id(d["ItemId"])))))
                .OrderByDescending(f => Date(S(f["CreateDate"]))).ThenByDescending(f => Id(f["SBID"])).ToList();
            JArray data = new JArray(forms.Skip((page - 1) * size).Take(size).Select(f =>
            {
                f.Remove("Items");
                return f;
            }));
            return new JObject { ["Data"] = data, ["Records"] = forms.Count };
        }

        // The handlers (Master) named on forms of IOType param1.
        public JArray StockService_GetMasterList()
        {
            string io = P(1);
            return new JArray(LiveForms().Where(f => string.IsNullOrEmpty(io) || S(f["IOType"]) == io)
                .Select(f => S(f["Master"])).Where(m => !string.IsNullOrEmpty(m)).Distinct().OrderBy(m => m));
        }

        // The lines of the given forms merged per product/sku/spec, with the stock they have now (StockNum).
        public JArray StockService_GetTakeTable()
        {
            List<JObject> stocks = Db.All("Stock");
            List<JObject> lines = Ids(Need(1)).Select(GetForm).SelectMany(Items).ToList();
            JArray table = new JArray();
            foreach (var g in lines.GroupBy(d => S(d["ItemId"]) + "\n" + (Empty(d["SkuCode"]) ?? "") + "\n" + SpecKey(S(d["SpecProps"]))))
            {
                JObject first = g.First();
                JObject row = new JObject
                {
                    ["ItemId"] = first["ItemId"], ["ItemName"] = first["ItemName"], ["IsComponent"] = first["IsComponent"], ["SkuCode"] = Empty(first["SkuCode"]),
                    ["SpecProps"] = Empty(first["SpecProps"]), ["Num"] = g.Sum(d => N(d["Num"])), ["Note"] = first["Note"], ["Note1"] = first["Note1"],
                    ["StockNum"] = stocks.Where(s => SameStock(s, Id(first["ItemId"]), Empty(first["SkuCode"]), Empty(first["SpecProps"]))).Sum(s => N(s["EndNum"]))
                };
                table.Add(row);
            }
            return table;
        }

        // Stock rows: BeginNum is 0 (the client adds locked quantities to it), EndNum the stock.
        static JArray StockRows(Func<JObject, bool> match)
        {
            JArray list = new JArray();
            foreach (JObject s in Db.All("Stock").Where(match))
            {
                s["SkuCode"] = Empty(s["SkuCode"]);
                s["SpecProps"] = Empty(s["SpecProps"]);
                s["BeginNum"] = 0;
                list.Add(s);
            }
            return list;
        }

        public JArray StockService_GetProductStocksList() { return StockRows(s => true); }

        public JArray StockService_GetStockList()
        {
            long item = L(1);
            return StockRows(s => Id(s["ItemId"]) == item);
        }

        public JArray StockService_GetStockListByItemIds()
        {
            List<long> ids = Ids(P(1));
            return StockRows(s => ids.Contains(Id(s["ItemId"])));
        }

        public JArray StockService_GetComponentStockDetail() { return StockService_GetStockListByItemIds(); }

        // GetStockDetail(warehouse or "0", itemId).
        public JArray StockService_GetStockDetail()
        {
            long wh = L(1), item = L(2);
            return StockRows(s => Id(s["ItemId"]) == item && (wh == 0 || Id(s["WareHouseId"]) == wh));
        }

        public JArray StockService_GetItemAllStocks() { return StockService_GetStockList(); }

        // Removes the item's stock rows of the given spec props (a JSON list of XML); replies how many.
        public int StockService_ClearSpecProps()
        {
            long item = L(1);
            List<string> props = JsonConvert.DeserializeObject<List<string>>(Need(2)).Select(SpecKey).ToList();
            List<JObject> rows = Db.All("Stock").Where(s => Id(s["ItemId"]) == item && !string.IsNullOrEmpty(S(s["SpecProps"])) && props.Contains(SpecKey(S(s["SpecProps"])))).ToList();
            rows.ForEach(s => Db.Del("Stock", Id(s["StockId"])));
            return rows.Count;
        }

        // GetStockLogListV2(from, to, itemId, specProps, skuCode, warehouse, page): line 1 a page of 50 log
        // lines (newest first), line 2 the item's stock rows.
        public string StockService_GetStockLogListV2()
        {
            DateTime begin = Date(Need(1)), end = Date(Need(2), true);
            long item = L(3);
            string spec = P(4), sku = P(5), wh = P(6);
            int page = Math.Max(1, (int)L(7));
            IEnumerable<JObject> logs = Db.All("Log").Where(l => Id(l["ItemId"]) == item
                && Date(S(l["CreateDate"])) >= begin && Date(S(l["CreateDate"])) <= end
                && (string.IsNullOrEmpty(spec) || SpecKey(S(l["SpecProps"])) == SpecKey(spec))
                && (string.IsNullOrEmpty(sku) || S(l["SkuCode"]) == sku)
                && InWareHouse(l, wh))
                .OrderByDescending(l => Date(S(l["CreateDate"]))).ThenByDescending(l => Id(l["LogId"]));
            return Text(new JArray(logs.Skip((page - 1) * 50).Take(50))) + "\n" + Text(StockRows(s => Id(s["ItemId"]) == item));
        }

        // "itemId,yy-M-d;..." the day of each product's last audited stocktake.
        public string StockService_GetLastCheckedTimes()
        {
            return string.Join(";", Db.All("Log").Where(l => (int)N(l["SBCID"]) == StockTake)
                .GroupBy(l => Id(l["ItemId"]))
                .Select(g => g.Key + "," + g.Max(l => Date(S(l["CreateDate"]))).ToString("yy-M-d")));
        }

        // Products (or, in SKU mode, SKUs) whose stock is at or below MinStock or at or above MaxStock.
        static JArray Warnings(bool skuMode)
        {
            List<JObject> stocks = Db.All("Stock");
            JArray list = new JArray();
            Action<JObject, JObject, string> check = (p, limits, sku) =>
            {
                double stock = stocks.Where(s => Id(s["ItemId"]) == Id(p["ItemId"]) && (sku == null || Empty(s["SkuCode"]) == sku)).Sum(s => N(s["EndNum"]));
                JToken min = limits["MinStock"], max = limits["MaxStock"];
                bool low = min != null && min.Type != JTokenType.Null && stock <= N(min);
                bool high = max != null && max.Type != JTokenType.Null && stock >= N(max);
                if (low || high)
                {
                    list.Add(new JObject
                    {
                        ["ItemId"] = p["ItemId"], ["Code"] = p["Code"], ["Name"] = p["Name"], ["SkuCode"] = sku, ["SpecProps"] = null,
                        ["CurrStock"] = stock, ["MinStock"] = min?.DeepClone(), ["MaxStock"] = max?.DeepClone()
                    });
                }
            };
            foreach (JObject p in Db.All("Product").Where(p => N(p["IsComponent"]) != 1 && S(p["Enable"]) != "0"))
            {
                JArray skus = p["SkuItems"] as JArray;
                if (skuMode && skus != null && skus.Count > 0)
                {
                    foreach (JObject sku in skus.Children<JObject>()) check(p, sku, S(sku["SkuCode"]));
                }
                else
                {
                    check(p, p, null);
                }
            }
            return list;
        }

        public JArray StockService_GetStockWarningList() { return Warnings(false); }

        public JArray StockService_GetStockWarningListWithSkuMode() { return Warnings(true); }

        // Report lines: the lines of audited forms of a type in a period; with split, a kit line becomes its
        // component lines, money and cost shared out by the components' list price.
        class Sold
        {
            public JObject Form;
            public long Item;
            public string Sku, Spec, Name;
            public double Num, Money, Cost, Tax, Freight, FreightCost;
        }

        static List<Sold> Report(int type, DateTime begin, DateTime end, bool split, Func<JObject, bool> formMatch)
        {
            List<Sold> lines = new List<Sold>();
            foreach (JObject f in LiveForms().Where(f => S(f["IsAudit"]) == "1" && (int)N(f["SBCID"]) == type))
            {
                DateTime date = Date(S(f["CreateDate"]));
                if (date < begin || date > end || !formMatch(f)) continue;
                List<Sold> own = new List<Sold>();
                foreach (JObject d in Items(f))
                {
                    double money = d["DiscountMoney"] != null && d["DiscountMoney"].Type != JTokenType.Null ? N(d["DiscountMoney"]) : N(d["Money"]);
                    Sold line = new Sold { Form = f, Item = Id(d["ItemId"]), Sku = Empty(d["SkuCode"]), Spec = Empty(d["SpecProps"]), Name = S(d["ItemName"]), Num = N(d["Num"]), Money = money, Cost = N(d["Cost"]), Tax = N(d["DiscountPM"]) };
                    JObject kit = split && N(d["IsComponent"]) == 1 ? Db.Get("Product", line.Item) : null;
                    List<JObject> parts = kit == null ? null : (kit["ComponentList"] as JArray ?? new JArray()).Children<JObject>().ToList();
                    if (parts == null || parts.Count == 0)
                    {
                        own.Add(line);
                        continue;
                    }
                    List<double> weights = parts.Select(c => N(c["Count"]) * N((Db.Get("Product", Id(c["CompItemId"])) ?? new JObject())["Price1"])).ToList();
                    if (weights.Sum() <= 0) weights = parts.Select(c => N(c["Count"])).ToList();
                    double total = weights.Sum();
                    for (int i = 0; i < parts.Count; i++)
                    {
                        double share = total > 0 ? weights[i] / total : 1.0 / parts.Count;
                        JObject p = Db.Get("Product", Id(parts[i]["CompItemId"]));
                        own.Add(new Sold
                        {
                            Form = f, Item = Id(parts[i]["CompItemId"]), Sku = Empty(parts[i]["SkuCode"]), Spec = Empty(parts[i]["SpecProps"]), Name = p == null ? null : S(p["Name"]),
                            Num = line.Num * N(parts[i]["Count"]), Money = line.Money * share, Cost = line.Cost * share, Tax = line.Tax * share
                        });
                    }
                }
                // The form's freight is shared over its lines by money (or evenly).
                double sum = own.Sum(x => x.Money);
                foreach (Sold x in own)
                {
                    double share = sum != 0 ? x.Money / sum : 1.0 / own.Count;
                    x.Freight = N(f["Freight"]) * share;
                    x.FreightCost = N(f["FreightCost"]) * share;
                }
                lines.AddRange(own);
            }
            return lines;
        }

        // GrossProfitRate is a fraction of the goods' money; TotalMoney takes in the freight where the report's column
        // says 含运费 (by day, month, customer, handler), and not by product.
        static JObject Totals(IEnumerable<Sold> lines, JObject o, bool withFreight = false)
        {
            double num = 0, money = 0, cost = 0, tax = 0, freight = 0, freightCost = 0;
            foreach (Sold x in lines)
            {
                num += x.Num; money += x.Money; cost += x.Cost; tax += x.Tax; freight += x.Freight; freightCost += x.FreightCost;
            }
            o["TotalNum"] = num;
            o["TotalMoney"] = withFreight ? money + freight : money;
            o["TotalCost"] = cost;
            o["Freight"] = freight;
            o["FreightCost"] = freightCost;
            o["Taxes"] = tax;
            o["GrossProfit"] = money - cost;
            o["GrossProfitRate"] = money != 0 ? Math.Round((money - cost) / money, 4) : 0;
            o["Profit"] = money - cost - tax;
            return o;
        }

        static JArray Group(IEnumerable<Sold> lines, Func<Sold, string> key, string keyName, bool withFreight = false)
        {
            return new JArray(lines.GroupBy(key).OrderBy(g => g.Key).Select(g => Totals(g, new JObject { [keyName] = g.Key }, withFreight)));
        }

        // Per product: ProductId, Product (the name; per SKU: the sku code or the spec props XML, null for a plain line).
        static JArray ByProduct(IEnumerable<Sold> lines, bool perSku, bool skuMode)
        {
            JArray list = new JArray();
            foreach (var g in lines.GroupBy(x => x.Item + "\n" + (perSku ? (skuMode ? x.Sku : SpecKey(x.Spec)) : "")))
            {
                Sold first = g.First();
                JObject p = Db.Get("Product", first.Item);
                string name = perSku ? (skuMode ? first.Sku : first.Spec) : (p == null ? first.Name : S(p["Name"]));
                list.Add(Totals(g, new JObject { ["ProductId"] = first.Item, ["Product"] = name }));
            }
            return list;
        }

        List<Sold> Sales(DateTime begin, DateTime end, long item, string wh, string master, string company, string source, bool split)
        {
            return Report(3, begin, end, split, f => InWareHouse(f, wh) && Like(f["Master"], master) && Like(f["Company"], company) && FromSource(f, source))
                .Where(x => item <= 0 || x.Item == item).ToList();
        }

        // SaleStatsReportPlus(from, to, itemId, warehouse, customer, 1 by day | 30 by month; Source).
        public JArray StockService_SaleStatsReportPlus()
        {
            bool monthly = P(6) == "30";
            List<Sold> lines = Sales(Date(Need(1)), Date(Need(2), true), L(3), P(4), null, P(5), Form["Source"], false);
            return Group(lines, x => Date(S(x.Form["CreateDate"])).ToString(monthly ? "yyyyMM" : "yyyy-MM-dd"), "DateRate", true);
        }

        // By customer: DateRate holds the customer.
        public JArray StockService_SaleCompanyReport()
        {
            return Group(Sales(Date(Need(1)), Date(Need(2), true), L(3), null, null, null, P(4), false), x => S(x.Form["Company"]) ?? "", "DateRate", true);
        }

        // By handler: DateRate holds the handler (Master).
        public JArray StockService_SalePerformanceReport()
        {
            return Group(Sales(Date(Need(1)), Date(Need(2), true), L(3), null, null, null, null, false), x => S(x.Form["Master"]) ?? "", "DateRate", true);
        }

        // SaleProfitReportV3(from, to, warehouse, handler, "", source, split kits).
        public JArray StockService_SaleProfitReportV3()
        {
            return ByProduct(Sales(Date(Need(1)), Date(Need(2), true), 0, P(3), P(4), null, P(6), P(7) == "1"), false, false);
        }

        // SaleProfitToSkuReportV3(SkuMode, category, from, to, source, split kits): per product and SKU/spec.
        public JArray StockService_SaleProfitToSkuReportV3()
        {
            bool skuMode = P(1) == "1";
            int category = (int)L(2);
            List<int> categories = category > 0 ? SubCategories(category) : null;
            List<Sold> lines = Sales(Date(Need(3)), Date(Need(4), true), 0, null, null, null, P(5), P(6) == "1")
                .Where(x => categories == null || categories.Contains((int)N((Db.Get("Product", x.Item) ?? new JObject())["CategoryId"]))).ToList();
            return ByProduct(lines, true, skuMode);
        }

        // PurchaseProductsReportV3(from, to, warehouse, handler, "", split kits): purchases (采购入库) per product.
        public JArray StockService_PurchaseProductsReportV3()
        {
            string wh = P(3), master = P(4);
            return ByProduct(Report(1, Date(Need(1)), Date(Need(2), true), P(6) == "1", f => InWareHouse(f, wh) && Like(f["Master"], master)), false, false);
        }

        // Purchases (采购入库) of PurchaseStatsReport(from, to, itemId, warehouse, 1 by day | 30 by month),
        // PurchasePersonReport and PurchaseCompanyReport (the first four): DateRate is the day, month, handler or supplier.
        JArray Purchases(Func<Sold, string> key)
        {
            long item = L(3);
            string wh = P(4);
            return Group(Report(1, Date(Need(1)), Date(Need(2), true), false, f => InWareHouse(f, wh)).Where(x => item <= 0 || x.Item == item), key, "DateRate");
        }

        public JArray StockService_PurchaseStatsReport()
        {
            string format = P(5) == "30" ? "yyyyMM" : "yyyy-MM-dd";
            return Purchases(x => Date(S(x.Form["CreateDate"])).ToString(format));
        }

        public JArray StockService_PurchasePersonReport() { return Purchases(x => S(x.Form["Master"]) ?? ""); }

        public JArray StockService_PurchaseCompanyReport() { return Purchases(x => S(x.Form["Company"]) ?? ""); }

        // BatchUpdateNote(SBIDs, memo, "1" append / "0" replace): replies the SBIDs changed.
        public string StockService_BatchUpdateNote()
        {
            string memo = P(2) ?? "";
            List<string> done = new List<string>();
            foreach (long sbid in Ids(Need(1)))
            {
                JObject form = GetForm(sbid);
                form["Note"] = (P(3) == "1" ? S(form["Note"]) : "") + memo;
                Db.Put("Form", sbid, form);
                done.Add(sbid.ToString());
            }
            return string.Join(",", done);
        }

        // FreightStatsReport(from, to, warehouse, handler, source): sales per logistics company.
        public JArray StockService_FreightStatsReport()
        {
            string wh = P(3), master = P(4), source = P(5);
            JArray list = new JArray();
            foreach (var g in LiveForms().Where(f => S(f["IsAudit"]) == "1" && (int)N(f["SBCID"]) == 3
                && Date(S(f["CreateDate"])) >= Date(Need(1)) && Date(S(f["CreateDate"])) <= Date(Need(2), true)
                && InWareHouse(f, wh) && Like(f["Master"], master) && FromSource(f, source)).GroupBy(f => S(f["LogisticsCompany"]) ?? ""))
            {
                double freight = g.Sum(f => N(f["Freight"])), cost = g.Sum(f => N(f["FreightCost"]));
                list.Add(new JObject
                {
                    ["Company"] = g.Key, ["Count"] = g.Count(), ["TotalNum"] = g.Sum(f => N(f["Num"])), ["TotalMoney"] = g.Sum(f => N(f["Money"])),
                    ["Freight"] = freight, ["FreightCost"] = cost, ["Profit"] = freight - cost
                });
            }
            return list;
        }

        // Forms behind a report row: each with the lines that count (Items) and their quantity (Num).
        static JArray Detail(IEnumerable<Sold> lines)
        {
            JArray list = new JArray();
            foreach (var g in lines.GroupBy(x => Id(x.Form["SBID"])).OrderBy(g => g.Key))
            {
                JObject f = (JObject)g.First().Form.DeepClone();
                f["Items"] = new JArray(g.Select(x => new JObject
                {
                    ["ItemId"] = x.Item, ["ItemName"] = x.Name, ["SkuCode"] = x.Sku, ["SpecProps"] = x.Spec, ["Num"] = x.Num,
                    ["Money"] = x.Money, ["DiscountMoney"] = x.Money, ["Cost"] = x.Cost, ["DiscountPM"] = x.Tax,
                    ["Price"] = x.Num != 0 ? x.Money / x.Num : 0, ["DiscountPrice"] = x.Num != 0 ? x.Money / x.Num : 0
                }));
                f["Num"] = g.Sum(x => x.Num);
                list.Add(f);
            }
            return list;
        }

        // SaleStatsDetailPageV2(from, to, itemId, warehouse, handler, customer, source, split, after SBID): 100 a page.
        public JArray StockService_SaleStatsDetailPageV2()
        {
            long after = L(9);
            List<Sold> lines = Sales(Date(Need(1)), Date(Need(2), true), L(3), P(4), P(5), P(6), P(7), P(8) == "1");
            return new JArray(Detail(lines.Where(x => Id(x.Form["SBID"]) > after)).Take(100));
        }

        // PurchaseStatsDetailV2(from, to, itemId, warehouse, handler, supplier, split).
        public JArray StockService_PurchaseStatsDetailV2()
        {
            long item = L(3);
            string wh = P(4), master = P(5), company = P(6);
            return Detail(Report(1, Date(Need(1)), Date(Need(2), true), P(7) == "1", f => InWareHouse(f, wh) && Like(f["Master"], master) && Like(f["Company"], company))
                .Where(x => item <= 0 || x.Item == item));
        }

        // FreightStatsDetail(from, to, warehouse, handler, source, logistics company): the sales forms.
        public JArray StockService_FreightStatsDetail()
        {
            string wh = P(3), master = P(4), source = P(5), company = P(6) == "其他物流" ? "" : P(6) ?? "";
            return new JArray(LiveForms().Where(f => S(f["IsAudit"]) == "1" && (int)N(f["SBCID"]) == 3
                && Date(S(f["CreateDate"])) >= Date(Need(1)) && Date(S(f["CreateDate"])) <= Date(Need(2), true)
                && InWareHouse(f, wh) && Like(f["Master"], master) && FromSource(f, source) && (S(f["LogisticsCompany"]) ?? "") == company));
        }
    }
}
