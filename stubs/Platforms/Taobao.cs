// Stands in for Taobao's open platform (TOP) as the program reaches it: the TOP proxy apiproxy.aspx (the TOP SDK's
// md5-signed form posts and TQL queries, answered {"<method>_response":{...}} or {"error_response":{...}}), the RDS
// host's order and refund files (RdsTradeZipV4.aspx, RdsTbRefundZip.aspx: gzip files of trades.sold.get /
// refunds.receive.get answers, fetched from /rds/), its Decryptor.aspx, the OAuth token exchange (/oauth/token), and
// Aliyun 御城河's order log (/ych/sendOrder, setting YchApiProxyUrl), which the app's Taobao shop is reported to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    /// <summary>
    /// Answers the Taobao open platform's HTTP endpoints from the shop data that Store keeps.
    /// Handle routes each request by its path to one of these: the TOP proxy, the RDS order and
    /// refund file builders, the file download, the decryptor, the OAuth token exchange or the
    /// order log. A TOP call is checked by md5 sign and session. It is then looked up by method
    /// name in the methods table, its answer is wrapped as "&lt;method&gt;_response", and any Fail
    /// it throws becomes an error_response body. The RDS builders write gzip files under RdsDir and
    /// answer a "rds/" path, which File then serves, so RdsDir has to be set before either runs.
    /// </summary>
    public static class Taobao
    {
        const string P = "TB";

        class Call
        {
            public NameValueCollection Form;
            public JObject Session;
            public string this[string name] { get { return Form[name]; } }
            public JObject Shop { get { return Session ?? throw new Fail("27", "Invalid session"); } }
            public JToken Json(string name) { string s = Form[name]; return string.IsNullOrEmpty(s) ? new JObject() : JToken.Parse(s); }
            public JObject Trade(string name = "tid") { return Trades.Get(Shop, Form[name]); }
        }

        public static Reply Handle(Req r)
        {
            string path = r.Path.ToLowerInvariant();
            if (path.EndsWith("/apiproxy.aspx")) return Top(r);
            if (path.EndsWith("/rdstradezipv4.aspx")) return RdsTrades(r);
            if (path.EndsWith("/rdstbrefundzip.aspx")) return RdsRefunds(r);
            if (path.EndsWith("/decryptor.aspx")) return Decryptor(r);
            if (path.EndsWith("/oauth/token")) return OAuth(r);
            if (path.StartsWith("/rds/")) return File(r);
            if (path == "/ych/sendorder") return Ych(r);
            return new Reply("not found", 404);
        }

        static string Secret(string appKey) { return Apps.Secret(appKey, "YOUR_TOP_APP_SECRET"); }

        static JObject Error(string code, string msg, string subCode = null, string subMsg = null)
        {
            JObject e = new JObject { ["code"] = int.Parse(code), ["msg"] = msg };
            if (subCode != null) { e["sub_code"] = subCode; e["sub_msg"] = subMsg; }
            return new JObject { ["error_response"] = e };
        }

        // A TOP call: md5 sign over the posted form (the proxy's DeviceID/UserID/Version/Extend query is not signed).
        static Reply Top(Req r)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(r.Body, Encoding.UTF8);
            string sign = Util.Md5(Secret(form["app_key"]) + Util.Joined(Util.Pairs(form), StringComparer.Ordinal, "sign") + Secret(form["app_key"]));
            if (!string.Equals(sign, form["sign"], StringComparison.OrdinalIgnoreCase)) return Error("25", "Invalid signature");
            Call c = new Call { Form = form, Session = Store.ByToken(P, form["session"]) };
            if (!string.IsNullOrEmpty(form["session"]) && c.Session == null) return Error("27", "Invalid session", "invalid-sessionkey", "SessionKey非法");
            if (form["ql"] != null) return Tql(c);
            string method = form["method"] ?? string.Empty;
            Func<Call, JObject> m;
            if (!methods.TryGetValue(method, out m)) return Error("22", "Invalid method");
            try
            {
                string name = (method.StartsWith("taobao.") ? method.Substring(7) : method).Replace('.', '_') + "_response";
                return new JObject { [name] = m(c) };
            }
            catch (Fail f)
            {
                return f.Code == "27" ? Error("27", f.Message, "invalid-sessionkey", "SessionKey非法") : Error("15", "Remote service error", "isv." + f.Code, f.Message);
            }
        }

        // The ascp calls' packages (consign_pkgs [{company_code, out_sid}]): one field of each, comma-joined.
        static string Pkgs(Call c, string field)
        {
            return string.Join(",", c.Json("consign_pkgs").Children().OfType<JObject>().Select(p => (string)p[field]).Distinct());
        }

        // TQL: one or more "{select ... from trade.fullinfo where tid=N}", answered {"trade":{...}} each, orders first.
        static Reply Tql(Call c)
        {
            StringBuilder sb = new StringBuilder();
            // Only the "from trade.fullinfo where tid=N" part of each query is read, and the
            // select list is ignored. Every stored scalar field of the trade is answered, whereas
            // TQL's select names the fields it wants back.
            foreach (Match m in Regex.Matches(c["ql"], @"from\s+trade\.fullinfo\s+where\s+tid\s*=\s*(\d+)"))
            {
                JObject t = c.Shop["trades"][m.Groups[1].Value] as JObject;
                if (t == null) return Error("15", "Remote service error", "isv.trade-not-exist", "订单号不存在");
                JObject o = new JObject { ["orders"] = new JObject { ["order"] = t["orders"] } };
                foreach (JProperty p in Trade(c.Shop, t).Properties().Where(p => p.Name != "orders" && p.Value.Type != JTokenType.Object)) o[p.Name] = p.Value;
                sb.Append(new JObject { ["trade"] = o }.ToString(Formatting.None));
            }
            return sb.ToString();
        }

        // A trade as TOP shows it: orders wrapped {"order":[...]}, its type (一口价 "fixed" unless the data says); the
        // receiver of a trade with an oaid masked, as TOP gives OAID trades (taobao.top.oaid.decrypt gives it in clear).
        static JObject Trade(JObject shop, JObject t)
        {
            JObject o = (JObject)t.DeepClone();
            if (t["oaid"] != null)
            {
                foreach (string f in new[] { "receiver_name", "receiver_mobile", "receiver_phone", "receiver_address" })
                {
                    o[f] = Trades.Mask((string)t[f], f == "receiver_name" ? "name" : f == "receiver_address" ? "address" : "phone");
                }
            }
            o["seller_nick"] = shop["name"];
            o["type"] = o["type"] ?? "fixed";
            o["orders"] = new JObject { ["order"] = t["orders"] };
            return o;
        }

        static IEnumerable<JObject> Items(JObject shop) { return ((JObject)shop["items"]).Properties().Select(p => (JObject)p.Value); }

        static JObject Item(JObject shop, string numIid)
        {
            JObject i = numIid == null ? null : shop["items"][numIid] as JObject;
            if (i == null) throw new Fail("item-not-exist", "商品不存在：" + numIid);
            return i;
        }

        static IEnumerable<JObject> Skus(JObject item) { return (item["skus"] as JArray ?? new JArray()).OfType<JObject>(); }

        // Properties as the store keeps them, in Taobao's form "pid:vid:name:value;..." (an item's props_name, a SKU's
        // properties_name), each as {pid, vid, name, value}: the other platforms' item answers are made from these.
        public static List<string[]> Props(JToken text)
        {
            return ((string)text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { ':' }, 4)).Where(p => p.Length == 4).ToList();
        }

        // An item as TOP answers it: the fields asked for ("sku" or "sku.*" are its skus), the seller's nick, props_name with
        // every property "pid:vid:name:value" (the item's own, then its SKUs' sale values) and property_alias, the seller's
        // names for values ("pid:vid:alias;...", left out when none, as TOP leaves out empty fields).
        static JObject ItemView(JObject shop, JObject item, string fields)
        {
            JObject o = (JObject)item.DeepClone();
            o["nick"] = shop["name"];
            o["props_name"] = string.Join(";", Props(item["props_name"]).Concat(Skus(item).SelectMany(x => Props(x["properties_name"]))).GroupBy(p => p[0] + ":" + p[1]).Select(g => string.Join(":", g.First())));
            if (!string.IsNullOrEmpty(fields))
            {
                string[] asked = fields.Split(',').Select(f => f.Trim() == "sku" || f.Trim().StartsWith("sku.") ? "skus" : f.Trim()).ToArray();
                foreach (JProperty p in o.Properties().Where(p => !asked.Contains(p.Name)).ToList()) p.Remove();
            }
            return o;
        }

        // Stock: type 1 sets, 2 adds; an item with SKUs counts the sum of theirs.
        static void SetQuantity(JObject item, string skuId, long qty, string type)
        {
            JObject sku = skuId == null ? null : Skus(item).FirstOrDefault(s => (string)s["sku_id"] == skuId) ?? throw new Fail("sku-not-exist", "SKU不存在：" + skuId);
            JObject target = sku ?? item;
            string field = sku == null ? "num" : "quantity";
            target[field] = type == "2" ? (long)Util.N(target[field]) + qty : qty;
            if (Skus(item).Any()) item["num"] = Skus(item).Sum(s => (long)Util.N(s["quantity"]));
            item["modified"] = Util.Now();
        }

        static JObject ItemAnswer(JObject item) { return new JObject { ["item"] = new JObject { ["num_iid"] = item["num_iid"], ["num"] = item["num"], ["modified"] = item["modified"] } }; }

        static JObject Page(IEnumerable<JObject> list, Call c, string name)
        {
            List<JObject> all = list.ToList();
            return new JObject { [name] = new JArray(Trades.Page(all, Util.L(c["page_no"], 1), Util.L(c["page_size"], 40))), ["total_results"] = all.Count };
        }

        static JObject Delivery(JObject shop) { return shop["deliveries"] as JObject ?? (JObject)(shop["deliveries"] = new JObject()); }

        static JArray CpCodes(Call c)
        {
            IEnumerable<JObject> shops = c.Session != null ? new[] { c.Session } : Store.Shops(P);
            return new JArray(shops.SelectMany(s => ((JArray)s["waybill_accounts"]).Select(a => (string)a["cp_code"])).Distinct());
        }

        static JObject Templates(Call c, string list, string id, string name, string url)
        {
            JArray datas = new JArray(CpCodes(c).Select((cp, i) => new JObject
            {
                ["cp_code"] = cp, [list] = new JArray(new JObject { [id] = 1000 + i, [name] = cp + "标准模板", [url] = Program.Base + "/template/" + cp, ["brand_code"] = "" })
            }));
            return new JObject { ["result"] = new JObject { ["datas"] = datas } };
        }

        static JObject Waybill(JObject w) { return new JObject { ["object_id"] = w["object_id"], ["waybill_code"] = w["waybill_code"], ["print_data"] = w["print_data"] }; }

        static readonly Dictionary<string, Func<Call, JObject>> methods = new Dictionary<string, Func<Call, JObject>>
        {
            ["taobao.trade.fullinfo.get"] = c => new JObject { ["trade"] = Trade(c.Shop, c.Trade()) },
            ["taobao.trades.sold.query"] = c =>
            {
                JArray q = (JArray)c.Json("query_list");
                return new JObject
                {
                    ["tid_list"] = new JArray(Trades.All(c.Shop).Where(t => q.Any(x => new[] { "receiver_name", "receiver_mobile", "receiver_phone" }
                        .All(f => string.IsNullOrEmpty((string)x[f]) || (string)x[f] == (string)t[f]))).Select(t => (string)t["tid"]))
                };
            },
            ["taobao.trade.memo.update"] = c =>
            {
                JObject t = c.Trade();
                Trades.Memo(t, c["reset"] == "true" ? string.Empty : c["memo"], c["flag"] == null ? (long?)null : Util.L(c["flag"]));
                return new JObject { ["trade"] = new JObject { ["tid"] = t["tid"], ["modified"] = t["modified"] } };
            },
            ["taobao.trade.ordersku.update"] = c =>
            {
                JObject t = Trades.All(c.Shop).FirstOrDefault(x => x["orders"].Any(o => (string)o["oid"] == c["oid"])) ?? throw new Fail("order-not-exist", "子订单不存在");
                JObject o = t["orders"].OfType<JObject>().First(x => (string)x["oid"] == c["oid"]);
                JObject sku = Skus(Item(c.Shop, (string)o["num_iid"])).FirstOrDefault(s => (string)s["sku_id"] == c["sku_id"]) ?? throw new Fail("sku-not-exist", "SKU不存在");
                o["sku_id"] = sku["sku_id"];
                o["sku_properties_name"] = sku["properties_name"];
                o["outer_sku_id"] = sku["outer_id"];
                t["modified"] = Util.Now();
                return new JObject { ["order"] = new JObject { ["oid"] = o["oid"], ["modified"] = t["modified"] } };
            },
            ["taobao.trade.shippingaddress.update"] = c =>
            {
                JObject t = c.Trade();
                Trades.Address(t, c["receiver_name"], c["receiver_mobile"], c["receiver_phone"], c["receiver_state"], c["receiver_city"], c["receiver_district"], null, c["receiver_address"], c["receiver_zip"]);
                return new JObject { ["trade"] = new JObject { ["tid"] = t["tid"], ["modified"] = t["modified"] } };
            },
            ["taobao.top.oaid.decrypt"] = c => new JObject
            {
                ["receiver_list"] = new JArray(c.Json("query_list").Select(q => Trades.Get(c.Shop, (string)q["tid"])).Select(t => new JObject
                {
                    ["tid"] = t["tid"], ["name"] = t["receiver_name"], ["mobile"] = t["receiver_mobile"], ["phone"] = t["receiver_phone"], ["state"] = t["receiver_state"],
                    ["city"] = t["receiver_city"], ["district"] = t["receiver_district"], ["town"] = t["receiver_town"], ["address_detail"] = t["receiver_address"], ["country"] = "中国"
                }))
            },
            // Trades to the same receiver (oaid, else name, mobile and address) can be merged: "tid,tid" per group.
            ["taobao.top.oaid.merge"] = c => new JObject
            {
                ["tid_list"] = new JArray(c.Json("merge_list").Select(q => Trades.Get(c.Shop, (string)q["tid"]))
                    .GroupBy(t => (string)t["oaid"] ?? (string)t["receiver_name"] + "|" + t["receiver_mobile"] + "|" + t["receiver_address"]).Select(g => string.Join(",", g.Select(t => (string)t["tid"]))))
            },
            ["taobao.top.once.token.get"] = c => new JObject { ["token"] = Guid.NewGuid().ToString("N") },
            ["taobao.top.secret.extend"] = c => new JObject { ["result"] = new JObject { ["secret_no"] = Trades.Get(c.Shop, (string)c.Json("extend_request")["order_id"])["receiver_mobile"] } },
            ["taobao.qimen.trade.user.add"] = c => new JObject { ["modified"] = Util.Now(), ["shop"] = c.Shop["name"] },
            ["taobao.user.seller.get"] = c => new JObject { ["user"] = new JObject { ["nick"] = c.Shop["name"], ["user_id"] = c.Shop["id"], ["type"] = c.Shop["type"] ?? "C" } },
            ["taobao.user.openuid.getbynick"] = c => new JObject
            {
                ["open_uids"] = new JArray((c["buyer_nicks"] ?? string.Empty).Split(',').Select(n => new JObject { ["buyer_nick"] = n, ["buyer_open_uid"] = "AAH" + Util.Md5(n).Substring(0, 21) }))
            },
            ["taobao.tmc.user.cancel"] = c => new JObject { ["is_success"] = true },
            ["taobao.shop.get"] = c => new JObject { ["shop"] = new JObject { ["nick"] = c.Shop["name"], ["sid"] = c.Shop["id"], ["title"] = c.Shop["title"] ?? c.Shop["name"], ["pic_path"] = c.Shop["pic_path"] ?? "" } },
            ["taobao.sellercats.list.get"] = c => new JObject { ["seller_cats"] = c.Shop["seller_cats"] ?? new JArray() },
            ["taobao.items.onsale.get"] = c => Page(Items(c.Shop).Where(i => (string)i["approve_status"] != "instock" && (c["q"] == null || ((string)i["title"]).Contains(c["q"]))), c, "items"),
            // Warehouse items by banner: sold_out those sold out (num 0); the others (for_shelved when none is given) those with stock.
            ["taobao.items.inventory.get"] = c => Page(Items(c.Shop).Where(i => (string)i["approve_status"] == "instock" && (c["banner"] == "sold_out") == (Util.N(i["num"]) == 0) && (c["q"] == null || ((string)i["title"]).Contains(c["q"]))), c, "items"),
            ["taobao.items.custom.get"] = c => new JObject { ["items"] = new JArray(Items(c.Shop).Where(i => (c["outer_id"] ?? "").Split(',').Contains((string)i["outer_id"])).Select(i => ItemView(c.Shop, i, c["fields"]))) },
            ["taobao.skus.custom.get"] = c => new JObject
            {
                ["skus"] = new JArray(Items(c.Shop).SelectMany(i => Skus(i).Where(s => (string)s["outer_id"] == c["outer_id"]).Select(s => { JObject x = (JObject)s.DeepClone(); x["num_iid"] = i["num_iid"]; return x; })))
            },
            ["taobao.item.get"] = c => new JObject { ["item"] = ItemView(c.Shop, Item(c.Shop, c["num_iid"]), c["fields"]) },
            ["taobao.item.skus.get"] = c => new JObject
            {
                ["skus"] = new JArray((c["num_iids"] ?? "").Split(',').SelectMany(n => Skus(Item(c.Shop, n)).Select(s => { JObject x = (JObject)s.DeepClone(); x["num_iid"] = n; return x; })))
            },
            ["taobao.item.quantity.update"] = c =>
            {
                JObject i = Item(c.Shop, c["num_iid"]);
                SetQuantity(i, c["sku_id"], Util.L(c["quantity"]), c["type"]);
                return ItemAnswer(i);
            },
            ["taobao.skus.quantity.update"] = c =>
            {
                JObject i = Item(c.Shop, c["num_iid"]);
                foreach (string[] kv in (c["skuid_quantities"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(':')))
                {
                    SetQuantity(i, kv[0], Util.L(kv[1]), c["type"]);
                }
                return ItemAnswer(i);
            },
            ["taobao.item.update"] = c =>
            {
                JObject i = Item(c.Shop, c["num_iid"]);
                if (c["num"] != null) SetQuantity(i, null, Util.L(c["num"]), "1");
                return ItemAnswer(i);
            },
            ["alibaba.item.operate.upshelf"] = c =>
            {
                JObject i = Item(c.Shop, c["item_id"]);
                i["approve_status"] = "onsale";
                if (c["quantity"] != null) SetQuantity(i, null, Util.L(c["quantity"]), "1");
                return new JObject { ["result"] = new JObject { ["success"] = true } };
            },
            // Distribution (fenxiao) products and orders: the store has none.
            ["taobao.fenxiao.products.get"] = c => new JObject { ["products"] = new JArray(), ["total_results"] = 0 },
            ["taobao.fenxiao.product.update"] = c => throw new Fail("product-not-exist", "分销产品不存在"),
            ["taobao.fenxiao.product.sku.update"] = c => throw new Fail("product-not-exist", "分销产品不存在"),
            ["taobao.fenxiao.order.remark.update"] = c => throw new Fail("order-not-exist", "采购单不存在"),
            ["taobao.logistics.online.send"] = c =>
            {
                Trades.Ship(c.Trade(), c["company_code"], c["out_sid"], false, c["is_split"] == "1" ? (c["sub_tid"] ?? "").Split(',') : null);
                return new JObject { ["shipping"] = new JObject { ["is_success"] = true } };
            },
            ["alibaba.ascp.logistics.offline.send"] = c =>
            {
                Trades.Ship(c.Trade(), Pkgs(c, "company_code"), Pkgs(c, "out_sid"), false, string.IsNullOrEmpty(c["sub_tid"]) ? null : c["sub_tid"].Split(','));
                return new JObject { ["result"] = new JObject { ["success"] = true } };
            },
            ["alibaba.ascp.logistics.consign.resend"] = c =>
            {
                Trades.Ship(c.Trade(), Pkgs(c, "company_code"), Pkgs(c, "out_sid"), true);
                return new JObject { ["result"] = new JObject { ["success"] = true } };
            },
            // rdef get_def, cancel_def or send_def: the address marked so; no_def: those marked none; none: all (an empty list is left out).
            ["taobao.logistics.address.search"] = c =>
            {
                JArray found = new JArray((c.Shop["addresses"] ?? new JArray()).OfType<JObject>().Where(a => c["rdef"] == null
                    || (c["rdef"] == "no_def" ? !new[] { "get_def", "cancel_def", "send_def" }.Any(f => (bool?)a[f] == true) : (bool?)a[c["rdef"]] == true)));
                return found.Count == 0 ? new JObject() : new JObject { ["addresses"] = found };
            },
            ["taobao.logistics.address.reachable"] = c => new JObject
            {
                ["reachable_result_list"] = new JArray((c["partner_ids"] ?? "").Split(',').Select(id => new JObject { ["partner_id"] = id, ["reachable"] = 1 }))
            },
            ["taobao.areas.get"] = c => new JObject { ["areas"] = Store.Platform(P)["areas"] ?? Reference.Areas },
            ["taobao.logistics.companies.get"] = c => new JObject { ["logistics_companies"] = Store.Platform(P)["logistics_companies"] ?? Reference.LogisticsCompanies },
            ["taobao.refund.messages.get"] = c =>
            {
                JObject refund = c.Shop["refunds"][c["refund_id"] ?? ""] as JObject ?? throw new Fail("refund-not-exist", "退款不存在");
                return Page((refund["messages"] as JArray ?? new JArray()).OfType<JObject>(), c, "refund_messages");
            },
            ["taobao.refund.message.add"] = c =>
            {
                JObject refund = c.Shop["refunds"][c["refund_id"] ?? ""] as JObject ?? throw new Fail("refund-not-exist", "退款不存在");
                JObject m = new JObject { ["id"] = Store.Next(), ["content"] = c["content"], ["created"] = Util.Now(), ["owner_nick"] = c.Shop["name"], ["owner_role"] = 2, ["message_type"] = "TEXT" };
                (refund["messages"] as JArray ?? (JArray)(refund["messages"] = new JArray())).Add(m);
                return new JObject { ["refund_message"] = m };
            },
            ["cainiao.waybill.ii.search"] = c => new JObject
            {
                ["waybill_apply_subscription_cols"] = new JArray(((JArray)c.Shop["waybill_accounts"]).OfType<JObject>().Where(a => c["cp_code"] == null || (string)a["cp_code"] == c["cp_code"])
                    .GroupBy(a => (string)a["cp_code"]).Select(g => new JObject
                    {
                        ["cp_code"] = g.Key, ["cp_type"] = g.First()["cp_type"] ?? 2,
                        ["branch_account_cols"] = new JArray(g.Select(a => new JObject
                        {
                            ["branch_code"] = a["branch_code"], ["branch_name"] = a["branch_name"], ["brand_code"] = a["brand_code"], ["quantity"] = a["quantity"],
                            ["allocated_quantity"] = a["allocated_quantity"], ["cancel_quantity"] = a["cancel_quantity"], ["print_quantity"] = a["print_quantity"],
                            ["segment_code"] = a["segment_code"], ["customer_code_map"] = a["customer_code"],
                            ["shipp_address_cols"] = new JArray(a["address"] ?? new JObject()), ["service_info_cols"] = a["services"] ?? new JArray()
                        }))
                    }))
            },
            ["cainiao.waybill.ii.get"] = c =>
            {
                JObject q = (JObject)c.Json("param_waybill_cloud_print_apply_new_request");
                return new JObject
                {
                    ["modules"] = new JArray(q["trade_order_info_dtos"].Select(d => Waybill(Waybills.Issue(c.Shop, (string)q["cp_code"], (string)d["object_id"],
                        (string)d["order_info"]?["trade_order_list"]?.FirstOrDefault(), d["recipient"], q["sender"]))))
                };
            },
            ["cainiao.waybill.ii.update"] = c =>
            {
                JObject q = (JObject)c.Json("param_waybill_cloud_print_update_request");
                JObject w = Waybills.Update(c.Shop, (string)q["waybill_code"], q["recipient"], q["sender"]);
                return new JObject { ["waybill_code"] = w["waybill_code"], ["print_data"] = w["print_data"] };
            },
            ["cainiao.waybill.ii.cancel"] = c =>
            {
                Waybills.Cancel(c.Shop, c["waybill_code"]);
                return new JObject { ["cancel_result"] = true };
            },
            ["cainiao.waybill.ii.query.by.tradecode"] = c => new JObject
            {
                ["modules"] = new JArray(c.Json("param_list").SelectMany(q => ((JObject)c.Shop["waybills"]).Properties().Select(p => (JObject)p.Value)
                    .Where(w => (string)w["status"] == "issued" && (string)q["biz_sub_code"] == (string)w["tid"])
                    .Select(w => new JObject { ["waybill_cloud_print_response"] = Waybill(w) })))
            },
            ["cainiao.waybill.ii.query.by.waybillcode"] = c => new JObject
            {
                ["modules"] = new JArray(c.Json("param_list").Select(q => new JObject { ["waybill_cloud_print_response"] = Waybill(Waybills.Get(c.Shop, (string)q["waybill_code"])) }))
            },
            ["cainiao.cloudprint.stdtemplates.get"] = c => Templates(c, "standard_templates", "standard_template_id", "standard_template_name", "standard_template_url"),
            ["cainiao.cloudprint.mystdtemplates.get"] = c => Templates(c, "user_std_templates", "user_std_template_id", "user_std_template_name", "user_std_template_url"),
            ["cainiao.cloudprint.isvtemplates.get"] = c => new JObject { ["result"] = new JObject { ["datas"] = new JArray() } },
            ["cainiao.cloudprint.isv.resources.get"] = c => new JObject { ["result"] = new JObject { ["resource_list"] = new JArray() } },
            ["cainiao.cloudprint.customares.get"] = c => new JObject { ["result"] = new JObject { ["datas"] = new JArray() } },
            ["cainiao.cloudprint.templates.migrate"] = c => new JObject { ["result"] = new JObject { ["success"] = true } },
            // Sending parcels (寄件): prices and mail numbers from the shop's waybill accounts.
            ["qianniu.delivery.cprender"] = c =>
            {
                JObject q = (JObject)c.Json("cp_render_top_request");
                // Every carrier in the shop's waybill accounts is quoted the same fixed
                // actual_price of 1000 and a pickup time of 10:00 tomorrow. Each package is marked
                // valid whatever its weight, so nothing here varies by carrier or parcel as a live
                // quote would.
                return new JObject
                {
                    ["model"] = new JObject
                    {
                        ["cp_list"] = new JArray(((JArray)c.Shop["waybill_accounts"]).Select(a => (string)a["cp_code"]).Distinct().Select(cp => new JObject
                        {
                            ["cp_code"] = cp, ["cp_name"] = cp, ["channel"] = q["channel"], ["actual_price"] = 1000, ["collect_time"] = Util.Iso(DateTime.Today.AddDays(1).AddHours(10)),
                            ["package_list"] = new JArray((q["package_list"] ?? new JArray()).Select(p => new JObject { ["package_id"] = p["package_id"], ["weight"] = p["weight"], ["valid"] = true }))
                        }))
                    }
                };
            },
            ["qianniu.delivery.submit"] = c =>
            {
                JObject q = (JObject)c.Json("cp_submit_top_request");
                string cp = (string)q["cp_code"];
                JArray packages = new JArray((q["package_list"] ?? new JArray()).Select(p =>
                {
                    // A package is the shop's trades by id ("tid,tid"): it goes to the first one's receiver.
                    JObject t = Trades.Get(c.Shop, ((string)p["package_id"] ?? "").Split(',')[0]);
                    JObject receiver = new JObject
                    {
                        ["name"] = t["receiver_name"], ["phone"] = t["receiver_mobile"], ["province"] = t["receiver_state"], ["city"] = t["receiver_city"],
                        ["district"] = t["receiver_district"], ["detail"] = t["receiver_address"]
                    };
                    JObject w = Waybills.Issue(c.Shop, cp, (string)p["package_id"], null, receiver, q["sender"]);
                    // Each submitted package is logged at the same fixed fee of 1000 with status 1
                    // (待揽收). Nothing here ever moves it on to pickup or delivery: the only later
                    // change is qianniu.delivery.order.cancel setting it to -1.
                    Delivery(c.Shop)[(string)w["waybill_code"]] = new JObject
                    {
                        ["mail_no"] = w["waybill_code"], ["cp_code"] = cp, ["cp_name"] = cp, ["package_id"] = p["package_id"], ["weight"] = p["weight"], ["fee"] = 1000,
                        ["order_time"] = Util.Seconds(Util.Now()) * 1000, ["status"] = 1, ["status_name"] = "待揽收", ["pay_status"] = "UNPAID", ["receiver"] = receiver
                    };
                    return new JObject { ["package_id"] = p["package_id"], ["mail_no"] = w["waybill_code"] };
                }));
                return new JObject { ["succ"] = true, ["model"] = new JObject { ["cp_code"] = cp, ["package_list"] = packages } };
            },
            ["qianniu.delivery.agreement.query"] = c => new JObject
            {
                ["model"] = new JObject { ["is_sign"] = (bool?)c.Shop["delivery_signed"] ?? false, ["agreement"] = new JArray(new JObject { ["title"] = "寄件服务协议", ["type"] = 1, ["url"] = Program.Base + "/agreement" }) }
            },
            ["qianniu.delivery.agreement.sign"] = c => { c.Shop["delivery_signed"] = true; return new JObject { ["model"] = true }; },
            ["qianniu.delivery.waitpay.query"] = c => new JObject { ["result"] = new JObject { ["success"] = "true", ["model"] = new JObject { ["need_pay"] = false, ["wait_pay_list"] = new JArray() } } },
            ["qianniu.delivery.order.pay"] = c => new JObject { ["result"] = new JObject { ["success"] = "true" } },
            ["qianniu.delivery.order.list"] = c =>
            {
                JObject q = (JObject)c.Json("param_delivery_order_list_top_request");
                List<JObject> all = Delivery(c.Shop).Properties().Select(p => (JObject)p.Value).ToList();
                List<JObject> list = all.Where(d => q["status"] == null || (long)q["status"] == 0 || (long)d["status"] == (long)q["status"]).ToList();
                return new JObject
                {
                    ["result"] = new JObject
                    {
                        ["model"] = new JObject
                        {
                            ["data"] = new JArray(Trades.Page(list, (long?)q["page_no"] ?? 1, (long?)q["page_size"] ?? 20)), ["total_count"] = list.Count,
                            ["top_banner"] = new JArray(all.GroupBy(d => (long)d["status"]).Select(g => new JObject { ["status"] = g.Key, ["count"] = g.Count() }))
                        }
                    }
                };
            },
            ["qianniu.delivery.order.cancel"] = c =>
            {
                JObject q = (JObject)c.Json("param_cp_cancel_top_request");
                JObject d = Delivery(c.Shop)[(string)q["mail_no"] ?? ""] as JObject ?? throw new Fail("order-not-exist", "寄件单不存在");
                Waybills.Cancel(c.Shop, (string)d["mail_no"]);
                d["status"] = -1;
                d["status_name"] = "已取消";
                return new JObject { ["result"] = new JObject { ["model"] = true } };
            },
        };

        // The RDS host: SellerNick (DES), SessionKey, TradeModified → the path of a gzip file: one trades.sold.get
        // answer per 100 trades modified since, an empty line, an empty last-updated line, "null" (statuses come
        // from the backend), then no distribution orders.
        static Reply RdsTrades(Req r)
        {
            JObject shop = RdsShop(r, r.Form["SessionKey"]);
            if (shop == null) return new Reply("授权已过期，请重新授权", 403);
            List<JObject> trades = Trades.Between(shop, "modified", Util.Date(r.Form["TradeModified"], DateTime.MinValue), DateTime.MaxValue);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < trades.Count; i += 100)
            {
                JObject page = new JObject { ["total_results"] = trades.Count, ["trades"] = new JObject { ["trade"] = new JArray(trades.Skip(i).Take(100).Select(t => Trade(shop, t))) } };
                sb.Append(new JObject { ["trades_sold_get_response"] = page }.ToString(Formatting.None)).Append('\n');
            }
            sb.Append("\n\nnull\n");
            return Gzip(sb.ToString());
        }

        // SellerNick (DES), Modified → a gzip file of one refunds.receive.get answer.
        static Reply RdsRefunds(Req r)
        {
            JObject shop = RdsShop(r, null);
            if (shop == null) return new Reply("店铺不存在", 403);
            DateTime since = Util.Date(r.Form["Modified"], DateTime.MinValue);
            JArray refunds = new JArray(((JObject)shop["refunds"]).Properties().Select(p => (JObject)p.Value).Where(x => Util.Date((string)x["modified"]) >= since)
                .Select(x => { JObject o = (JObject)x.DeepClone(); o["seller_nick"] = shop["name"]; o.Remove("messages"); return o; }));
            return Gzip(new JObject { ["refunds_receive_get_response"] = new JObject { ["total_results"] = refunds.Count, ["refunds"] = new JObject { ["refund"] = refunds } } }.ToString(Formatting.None));
        }

        static JObject RdsShop(Req r, string session)
        {
            string nick = Util.Des(r.Form["SellerNick"] ?? string.Empty, false);
            JObject shop = Store.Shops(P).FirstOrDefault(s => (string)s["name"] == nick);
            return session == null || Store.ByToken(P, session) == shop ? shop : null;
        }

        static Reply Gzip(string text)
        {
            string name = Guid.NewGuid().ToString("N") + ".txt";
            Directory.CreateDirectory(RdsDir);
            using (FileStream f = System.IO.File.Create(Path.Combine(RdsDir, name)))
            using (GZipStream z = new GZipStream(f, CompressionMode.Compress))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                z.Write(data, 0, data.Length);
            }
            return new Reply("rds/" + name) { Type = "text/plain; charset=utf-8" };
        }

        public static string RdsDir;

        // The files, with "Range: bytes=N-" for a resumed download.
        static Reply File(Req r)
        {
            string file = Path.Combine(RdsDir, Path.GetFileName(r.Path));
            if (!System.IO.File.Exists(file)) return new Reply("not found", 404);
            byte[] data = System.IO.File.ReadAllBytes(file);
            Match m = Regex.Match(r.Headers["Range"] ?? string.Empty, @"bytes=(\d+)-");
            Reply reply = new Reply(null) { Type = "application/octet-stream" };
            if (m.Success)
            {
                int from = Math.Min(data.Length, int.Parse(m.Groups[1].Value));
                reply.Status = 206;
                reply.Headers["Content-Range"] = "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length;
                data = data.Skip(from).ToArray();
            }
            reply.Data = data;
            return reply;
        }

        // json = [{"sp":nick,"lt":[{"id":tid,"rn":..,"rm":..}]}] with a TOP md5 sign: each field gets what the shop stored.
        static Reply Decryptor(Req r)
        {
            string secret = Secret(null);
            if (!string.Equals(Util.Md5(secret + Util.Joined(Util.Pairs(r.Form), StringComparer.Ordinal, "sign") + secret), r.Form["sign"], StringComparison.OrdinalIgnoreCase)) return new Reply("Invalid signature", 403);
            string[] codes = { "bn", "rn", "rm", "rp", "ra" };
            string[] fields = { "buyer_nick", "receiver_name", "receiver_mobile", "receiver_phone", "receiver_address" };
            JArray all = Util.Arr(r.Form["json"]);
            foreach (JObject s in all.OfType<JObject>())
            {
                JObject shop = Store.Shops(P).FirstOrDefault(x => (string)x["name"] == (string)s["sp"]);
                foreach (JObject d in (s["lt"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    JObject t = shop?["trades"][(string)d["id"]] as JObject;
                    for (int i = 0; i < codes.Length; i++) if (d[codes[i]] != null && t != null) d[codes[i]] = t[fields[i]];
                }
            }
            return new Reply(all.ToString(Formatting.None));
        }

        // 御城河's sendOrder (orders handed to a carrier): userId (the Taobao nick), userIp, ati, topAppKey, appName, url,
        // tradeIds, sendTo, appKey, time and sign, the md5 (upper case) of the app secret, the sorted non-empty pairs and
        // the secret again; kept with that Taobao shop as sent (security_logs). Answers {"result":"success"} or a fail.
        static Reply Ych(Req r)
        {
            string secret = Apps.Secret(r.Form["appKey"]);
            if (secret == null || Util.Md5(secret + Util.Joined(Util.Pairs(r.Form), Comparer<string>.Default, "sign") + secret) != r.Form["sign"]) return new JObject { ["result"] = "fail", ["errMsg"] = "签名错误" };
            if (string.IsNullOrEmpty(r.Form["userId"])) return new JObject { ["result"] = "fail", ["errMsg"] = "缺少userId" };
            JObject s = Store.Shop(P, r.Form["userId"]), q = new JObject();
            foreach (var kv in Util.Pairs(r.Form)) q[kv.Key] = kv.Value;
            ((JArray)(s["security_logs"] ?? (s["security_logs"] = new JArray()))).Add(new JObject { ["method"] = "sendOrder", ["param"] = q, ["received"] = Util.Now() });
            return new JObject { ["result"] = "success" };
        }

        // The sign-in service: grant_type authorization_code (the code is the shop's nick) or refresh_token.
        static Reply OAuth(Req r)
        {
            if (Secret(r.Form["client_id"]) != r.Form["client_secret"]) return new JObject { ["error"] = "invalid_client", ["error_description"] = "client_id或client_secret错误" };
            // In this stub the authorization code is simply the shop's nick, and any nick is
            // accepted. In OAuth, by contrast, a code is a short-lived value that the
            // authorization endpoint issues after the user signs in.
            string nick = r.Form["code"];
            if (r.Form["grant_type"] == "refresh_token")
            {
                nick = (string)Store.ByToken(P, r.Form["refresh_token"], true)?["name"];
                if (nick == null) return new JObject { ["error"] = "invalid_grant", ["error_description"] = "refresh_token无效或已过期" };
            }
            if (string.IsNullOrEmpty(nick)) return new JObject { ["error"] = "invalid_request", ["error_description"] = "缺少code" };
            JObject t = Store.Token(P, nick);
            // Here r1, r2, w1 and w2 all carry the access token's own expires_in, whereas Taobao
            // gives each of these access levels its own expiry period.
            return new JObject
            {
                ["access_token"] = t["access_token"], ["token_type"] = "Bearer", ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"],
                ["re_expires_in"] = t["refresh_expires_in"], ["r1_expires_in"] = t["expires_in"], ["r2_expires_in"] = t["expires_in"], ["w1_expires_in"] = t["expires_in"],
                ["w2_expires_in"] = t["expires_in"], ["taobao_user_nick"] = HttpUtility.UrlEncode(nick), ["taobao_user_id"] = t["shop_id"].ToString()
            };
        }
    }
}
