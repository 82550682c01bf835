// Stands in for WeiDian's open API (setting WDApiProxyUrl: form posts with "public" {method, access_token, version}
// and "param" JSON; answers {"status":{"status_code":0},"result":{...}}) and its OAuth (.../oauth2/access_token with
// the shop's name as code, .../oauth2/refresh_token).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    /// <summary>
    /// Answers WeiDian calls by the method named in the public form field. Paths with /oauth2/ go
    /// to Token. Other methods must name a handler in methods, and the shop is found by the
    /// access_token in public. The handler's object is put under result with status_code 0, or
    /// status_code -1 carries a Fail's message. Unknown methods and bad tokens get their own status
    /// codes. Amounts and times from the shop's trades are passed on as stored, with no conversion.
    /// </summary>
    public static class WeiDian
    {
        const string P = "WD", Secret = "YOUR_WEIDIAN_SECRET";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly string[] codes = { "10", "20", "30", "50", "60" };

        public static Reply Handle(Req r)
        {
            if (r.Path.Contains("/oauth2/")) return Token(r);
            JObject pub = Util.Parse(r.Form["public"] ?? "{}");
            // The version in public is never read, so every version of a method gets the same
            // handler.
            string method = (string)pub["method"] ?? string.Empty;
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(method, out m)) return Status(10002, "方法不存在：" + method);
            JObject shop = Store.ByToken(P, (string)pub["access_token"]);
            if (shop == null) return Status(10013, "access_token无效");
            try
            {
                return new JObject { ["status"] = new JObject { ["status_code"] = 0, ["status_reason"] = "" }, ["result"] = m(Util.Parse(r.Form["param"] ?? "{}"), shop) };
            }
            catch (Fail f)
            {
                return Status(-1, f.Message);
            }
        }

        static JObject Status(int code, string reason) { return new JObject { ["status"] = new JObject { ["status_code"] = code, ["status_reason"] = reason } }; }

        static JObject Order(JObject t)
        {
            return new JObject
            {
                ["order_id"] = t["tid"], ["status_ori"] = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))], ["add_time"] = t["created"], ["pay_time"] = t["pay_time"],
                ["update_time"] = t["modified"], ["send_time"] = t["consign_time"], ["express"] = t["company_code"], ["express_type"] = t["company_code"], ["express_no"] = t["out_sid"],
                ["express_fee"] = t["post_fee"], ["total_fee"] = t["total_fee"], ["price"] = t["total_fee"], ["total"] = t["payment"], ["quantity"] = t["orders"].Sum(o => (long)Util.N(o["num"])).ToString(),
                ["note"] = t["buyer_message"], ["express_note"] = t["seller_memo"], ["user_phone"] = t["receiver_mobile"], ["discount_amount"] = t["discount_fee"],
                ["buyer_info"] = new JObject
                {
                    ["name"] = t["receiver_name"], ["post"] = t["receiver_zip"], ["phone"] = t["receiver_mobile"], ["province"] = t["receiver_state"], ["city"] = t["receiver_city"],
                    ["region"] = t["receiver_district"], ["self_address"] = t["receiver_address"]
                },
                ["items"] = new JArray(t["orders"].Select(o => new JObject
                {
                    ["item_id"] = o["num_iid"], ["item_name"] = o["title"], ["price"] = o["price"], ["quantity"] = o["num"], ["total_price"] = o["payment"], ["sku_id"] = o["sku_id"],
                    ["sku_title"] = o["sku_properties_name"], ["img"] = o["pic_path"], ["merchant_code"] = o["outer_iid"], ["sku_merchant_code"] = o["outer_sku_id"],
                    ["is_delivered"] = (string)o["status"] == Trades.Sent ? 1 : 0, ["refund_info"] = new JObject { ["refund_status"] = (string)o["refund_status"] == "NO_REFUND" ? "0" : "1" }
                }))
            };
        }

        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["vdian.order.list.get"] = (q, s) =>
            {
                List<JObject> list = Trades.Between(s, "modified", Util.Date((string)q["update_start"]), Util.Date((string)q["update_end"], DateTime.MaxValue));
                List<JObject> page = Trades.Page(list, (long)Util.N(q["page_num"] ?? 1), (long)Util.N(q["page_size"] ?? 50));
                return new JObject { ["total_num"] = list.Count, ["order_num"] = page.Count, ["orders"] = new JArray(page.Select(t => new JObject { ["order_id"] = t["tid"], ["update_time"] = t["modified"] })) };
            },
            ["vdian.order.get"] = (q, s) => Order(Trades.Get(s, (string)q["order_id"])),
            ["vdian.order.deliver"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["order_id"]), (string)q["express_type"], (string)q["express_no"]); return new JObject(); },
            ["vdian.order.deliver.split"] = (q, s) =>
            {
                JObject t = Trades.Get(s, (string)q["order_id"]);
                IEnumerable<string> oids = ((JArray)t["orders"]).Where(o => (q["items"] ?? new JArray()).Any(i => (string)i["item_id"] == (string)o["num_iid"] && (i["item_sku_id"] == null || (string)i["item_sku_id"] == (string)o["sku_id"]))).Select(o => (string)o["oid"]);
                Trades.Ship(t, (string)q["express_type"], (string)q["express_no"], false, oids.DefaultIfEmpty("-"));
                return new JObject();
            },
            ["vdian.order.express.modify"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["order_id"]), (string)q["express_type"], (string)q["express_no"], true); return new JObject(); },
            ["vdian.order.note.modify"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["order_id"]), (string)q["note"], null); return new JObject(); },
            ["vdian.item.list.get"] = (q, s) =>
            {
                List<JObject> items = ((JObject)s["items"]).Properties().Select(p => (JObject)p.Value).ToList();
                return new JObject
                {
                    ["total_num"] = items.Count,
                    ["items"] = new JArray(Trades.Page(items, (long)Util.N(q["page_num"] ?? 1), (long)Util.N(q["page_size"] ?? 50)).Select(i => new JObject
                    {
                        ["itemid"] = i["num_iid"], ["item_name"] = i["title"], ["merchant_code"] = i["outer_id"], ["stock"] = i["num"], ["price"] = i["price"],
                        ["skus"] = new JArray((i["skus"] ?? new JArray()).Select(k => new JObject { ["id"] = k["sku_id"], ["title"] = k["properties_name"], ["sku_merchant_code"] = k["outer_id"], ["stock"] = k["quantity"], ["price"] = k["price"] }))
                    }))
                };
            },
        };

        static Reply Token(Req r)
        {
            bool refresh = r.Path.EndsWith("refresh_token");
            if (!refresh && r.Form["secret"] != Secret) return Status(10001, "secret错误");
            string name = refresh ? (string)Store.ByToken(P, r.Form["refresh_token"], true)?["name"] : r.Form["code"];
            if (string.IsNullOrEmpty(name)) return Status(10001, "code或refresh_token无效");
            JObject t = Store.Token(P, name);
            return new JObject
            {
                ["status"] = new JObject { ["status_code"] = 0 },
                ["result"] = new JObject
                {
                    ["access_token"] = t["access_token"], ["expire_in"] = t["expires_in"], ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"],
                    ["refresh_expires_in"] = t["refresh_expires_in"], ["openid"] = t["shop_id"], ["shop_name"] = name, ["scope"] = "all"
                }
            };
        }
    }
}
