// Stands in for YouZan's open API (setting YouZanApiProxyUrl, ".../api?api=<name>&v=<version>&access_token=..." with a
// JSON body; answers {"success":true,"code":200,"data":{...}} or {"gw_err_resp":{...}}) and its token service
// (.../auth/token: authorize_type authorization_code, the code being the shop's name, or refresh_token).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class YouZan
    {
        const string P = "YZ", Secret = "YOUR_YOUZAN_CLIENT_SECRET";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly string[] codes = { "WAIT_BUYER_PAY", "TRADE_PAID", "WAIT_BUYER_CONFIRM_GOODS", "TRADE_SUCCESS", "TRADE_CLOSED_BY_USER" };

        public static Reply Handle(Req r)
        {
            JObject q = string.IsNullOrWhiteSpace(r.Body) ? new JObject() : Util.Parse(r.Body);
            if (r.Path.EndsWith("/auth/token")) return Token(q);
            string api = r.Form["api"] ?? string.Empty;
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(api, out m)) return Error("4004", "api不存在：" + api);
            JObject shop = Store.ByToken(P, r.Form["access_token"] ?? (string)q["access_token"]);
            if (shop == null) return Error("4203", "access_token无效或已过期");
            try
            {
                return new JObject { ["success"] = true, ["code"] = 200, ["message"] = "successful", ["data"] = m(q, shop) };
            }
            catch (Fail f)
            {
                return new JObject { ["success"] = false, ["code"] = 50000, ["message"] = f.Message };
            }
        }

        static JObject Error(string code, string msg) { return new JObject { ["gw_err_resp"] = new JObject { ["err_code"] = code, ["err_msg"] = msg } }; }

        static JObject Order(JObject t)
        {
            JArray orders = (JArray)t["orders"];
            return new JObject
            {
                ["full_order_info"] = new JObject
                {
                    ["order_info"] = new JObject
                    {
                        ["tid"] = t["tid"], ["status"] = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))], ["created"] = t["created"], ["update_time"] = t["modified"],
                        ["pay_time"] = t["pay_time"], ["consign_time"] = t["consign_time"], ["order_tags"] = new JObject { ["is_refund"] = orders.Any(o => (string)o["refund_status"] != "NO_REFUND") }
                    },
                    ["buyer_info"] = new JObject { ["fans_nickname"] = t["buyer_nick"] },
                    ["address_info"] = new JObject
                    {
                        ["delivery_province"] = t["receiver_state"], ["delivery_city"] = t["receiver_city"], ["delivery_district"] = t["receiver_district"], ["delivery_address"] = t["receiver_address"],
                        ["delivery_postal_code"] = t["receiver_zip"], ["receiver_name"] = t["receiver_name"], ["receiver_tel"] = t["receiver_mobile"]
                    },
                    ["remark_info"] = new JObject { ["buyer_message"] = t["buyer_message"], ["trade_memo"] = t["seller_memo"], ["star"] = t["seller_flag"] },
                    ["orders"] = new JArray(orders.Select(o => new JObject
                    {
                        ["oid"] = o["oid"], ["item_id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["num"] = o["num"], ["outer_item_id"] = o["outer_iid"], ["outer_sku_id"] = o["outer_sku_id"],
                        ["sku_properties_name"] = new JArray(((string)o["sku_properties_name"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => new JObject { ["k"] = v.Split(':')[0], ["v"] = v.Substring(v.IndexOf(':') + 1) })).ToString(Newtonsoft.Json.Formatting.None),
                        ["title"] = o["title"], ["price"] = o["price"], ["total_fee"] = o["total_fee"], ["payment"] = o["payment"], ["pic_path"] = o["pic_path"]
                    })),
                    ["pay_info"] = new JObject { ["total_fee"] = t["total_fee"], ["post_fee"] = t["post_fee"], ["payment"] = t["payment"] }
                },
                ["delivery_order"] = new JArray(orders.Where(o => o["invoice_no"] != null).Select(o => new JObject { ["express_state"] = 1, ["oids"] = new JArray(new JObject { ["oid"] = o["oid"] }) })),
                ["refund_order"] = new JArray()
            };
        }

        static JObject Item(JObject s, JToken id) { return s["items"][(string)id ?? ""] as JObject ?? throw new Fail("item", "商品不存在：" + id); }

        static IEnumerable<JObject> Items(JObject s) { return ((JObject)s["items"]).Properties().Select(p => (JObject)p.Value); }

        // An item as YouZan shows it: prices in fen, is_listing when on sale, with its skus (item_no, quantity, price,
        // properties_name_json "[{k,v}]") where asked; fields the item lacks are left out.
        static JObject ItemView(JObject i, bool withSkus)
        {
            JObject o = new JObject
            {
                ["item_id"] = i["num_iid"], ["title"] = i["title"], ["item_no"] = i["outer_id"], ["quantity"] = i["num"], ["price"] = Util.Fen(i["price"]), ["pic_thumb_url"] = i["pic_url"],
                ["created_time"] = i["created"], ["update_time"] = i["modified"], ["is_listing"] = (string)i["approve_status"] != "instock"
            };
            if (withSkus) o["skus"] = new JArray((i["skus"] ?? new JArray()).OfType<JObject>().Select(k => Sku(i, k)));
            foreach (JProperty p in o.Properties().Where(p => p.Value.Type == JTokenType.Null).ToList()) p.Remove();
            return o;
        }

        static JObject Sku(JObject i, JObject k)
        {
            return new JObject
            {
                ["item_id"] = i["num_iid"], ["sku_id"] = k["sku_id"], ["item_no"] = k["outer_id"] ?? string.Empty, ["quantity"] = k["quantity"], ["price"] = Util.Fen(k["price"] ?? i["price"]),
                ["properties_name_json"] = new JArray(Taobao.Props(k["properties_name"]).Select(a => new JObject { ["k"] = a[2], ["v"] = a[3] })).ToString(Newtonsoft.Json.Formatting.None)
            };
        }

        // A page of the items on sale or in stock whose title holds q.
        static JObject List(JObject q, JObject s, bool listing)
        {
            List<JObject> items = Items(s).Where(i => ((string)i["approve_status"] != "instock") == listing && ((string)i["title"] ?? "").Contains((string)q["q"] ?? "")).ToList();
            return new JObject { ["count"] = items.Count, ["items"] = new JArray(Trades.Page(items, Util.L((string)q["page_no"], 1), Util.L((string)q["page_size"], 40)).Select(i => ItemView(i, false))) };
        }

        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["youzan.shop.basic.get"] = (q, s) => new JObject { ["name"] = s["name"], ["sid"] = s["id"] },
            ["youzan.trades.sold.get"] = (q, s) =>
            {
                List<JObject> list = Trades.Between(s, "modified", Util.Date((string)q["start_update"]), Util.Date((string)q["end_update"], DateTime.MaxValue));
                return new JObject { ["total_results"] = list.Count, ["full_order_info_list"] = new JArray(Trades.Page(list, Util.L((string)q["page_no"], 1), Util.L((string)q["page_size"], 40)).Select(Order)) };
            },
            ["youzan.trade.get"] = (q, s) => Order(Trades.Get(s, (string)q["tid"])),
            ["youzan.trade.memo.update"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["tid"]), (string)q["memo"], q["flag"] == null ? (long?)null : Util.L((string)q["flag"])); return new JObject { ["is_success"] = true }; },
            ["youzan.logistics.online.confirm"] = (q, s) =>
            {
                Trades.Ship(Trades.Get(s, (string)q["tid"]), (string)q["out_stype"], (string)q["out_sid"], false, string.IsNullOrEmpty((string)q["oids"]) ? null : ((string)q["oids"]).Split(','));
                return new JObject { ["is_success"] = true };
            },
            ["youzan.cloud.secret.decrypt.batch"] = (q, s) => new JObject(((JArray)q["sources"] ?? new JArray()).Select(x => new JProperty((string)x, Trades.Plain(s, null, (string)x)))),
            ["youzan.item.get"] = (q, s) => new JObject { ["item"] = ItemView(Item(s, q["item_id"]), true) },
            ["youzan.items.onsale.get"] = (q, s) => List(q, s, true),
            ["youzan.items.inventory.get"] = (q, s) => List(q, s, false),
            ["youzan.items.custom.get"] = (q, s) => new JObject { ["items"] = new JArray(Items(s).Where(i => (string)i["outer_id"] == (string)q["item_no"]).Select(i => ItemView(i, false))) },
            ["youzan.skus.custom.get"] = (q, s) => new JObject
            {
                ["skus"] = new JArray(Items(s).SelectMany(i => (i["skus"] ?? new JArray()).OfType<JObject>().Where(k => (string)k["outer_id"] == (string)q["item_no"]).Select(k => Sku(i, k))))
            },
            ["youzan.item.quantity.update"] = (q, s) =>
            {
                JObject i = Item(s, q["item_id"]);
                JObject k = (i["skus"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x => (string)x["sku_id"] == (string)q["sku_id"]);
                if (k != null) k["quantity"] = q["quantity"]; else i["num"] = q["quantity"];
                if (k != null) i["num"] = i["skus"].Sum(x => (long)Util.N(x["quantity"]));
                return new JObject { ["is_success"] = true };
            },
        };

        static Reply Token(JObject q)
        {
            if ((string)q["client_secret"] != Secret) return new JObject { ["success"] = false, ["code"] = 1005, ["message"] = "client_secret错误" };
            string name = (string)q["authorize_type"] == "refresh_token" ? (string)Store.ByToken(P, (string)q["refresh_token"], true)?["name"] : (string)q["code"];
            if (string.IsNullOrEmpty(name)) return new JObject { ["success"] = false, ["code"] = 1005, ["message"] = "code或refresh_token无效" };
            JObject t = Store.Token(P, name);
            return new JObject
            {
                ["success"] = true, ["code"] = 200,
                ["data"] = new JObject { ["access_token"] = t["access_token"], ["expires"] = (Util.Seconds(Util.Now()) + (long)t["expires_in"]) * 1000, ["refresh_token"] = t["refresh_token"], ["authority_id"] = t["shop_id"].ToString() }
            };
        }
    }
}
