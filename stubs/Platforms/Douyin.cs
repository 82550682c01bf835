// Stands in for the Douyin shop (抖店) open API (setting DouYinApiProxyUrl): form posts to /<method as path> with
// app_key, method, param_json, timestamp, v, access_token and an HMAC-SHA256 sign; answers {"err_no":0,"data":{...}}.
// An order with an open_address_id (a trade put in with "oaid") comes with its receiver encrypted, as Douyin sends
// them: the name, phone and address detail as ciphers, beside their masked forms. Besides the API, /mc/decrypt is the
// browser side of decryption, which the MC token of order.getMCToken grants a page (form fields token, order_id).
// The compliance reports (trace.batchRecord, antispam.*, security.batchReportOrderSecurityEvent) are kept with the shop
// ("security_logs").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    /// <summary>
    /// Handle serves each form post: /mc/decrypt goes straight to WebDecrypt with no sign check,
    /// while every other call needs a sign matching, case aside, an HMAC of the form pairs (less
    /// access_token, sign_method, sign and extend) wrapped in the secret. Each method outside
    /// token.* also needs a shop found by its access_token. The method, taken from the form or else
    /// the path, picks a handler in the methods table; its result becomes data, and a Fail gives
    /// err_no 50002. Open undoes Seal, so batchDecrypt gives back plain receivers, and getMCToken
    /// stores in the shop the tokens WebDecrypt looks for.
    /// </summary>
    public static class Douyin
    {
        const string P = "DY", Secret = "YOUR_DOUYIN_APPSECRET";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly int[] codes = { 1, 2, 3, 5, 4 };
        static readonly string[] refundStates = { "NO_REFUND", "WAIT_SELLER_AGREE", "WAIT_BUYER_RETURN_GOODS", "WAIT_SELLER_CONFIRM_GOODS", "SUCCESS", "CLOSED", "SELLER_REFUSE_BUYER" };
        static readonly int[] refundCodes = { 0, 6, 7, 11, 12, 28, 29 };

        public static Reply Handle(Req r)
        {
            if (r.Path.TrimEnd('/') == "/mc/decrypt") return WebDecrypt(r);
            string sign = Util.Hmac(Secret + Util.Joined(Util.Pairs(r.Form), Comparer<string>.Default, "access_token", "sign_method", "sign", "extend") + Secret, Secret);
            if (!string.Equals(sign, r.Form["sign"], StringComparison.OrdinalIgnoreCase)) return Error(40003, "签名校验失败");
            string method = r.Form["method"] ?? r.Path.Trim('/').Replace('/', '.');
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(method, out m)) return Error(40002, "方法不存在：" + method);
            JObject q = Util.Parse(r.Form["param_json"] ?? "{}");
            JObject shop = null;
            if (!method.StartsWith("token.") && (shop = Store.ByToken(P, r.Form["access_token"])) == null) return Error(30002, "access_token已过期");
            try
            {
                return new JObject { ["err_no"] = 0, ["message"] = "success", ["data"] = m(q, shop) };
            }
            catch (Fail f)
            {
                return Error(50002, f.Message);
            }
        }

        static JObject Error(int code, string msg) { return new JObject { ["err_no"] = code, ["message"] = msg, ["code"] = code, ["msg"] = msg }; }

        static long Fen(JToken v) { return Util.Fen(v); }

        static JObject Name(JToken v) { return new JObject { ["name"] = v }; }

        // Douyin's cipher of a receiver field, "#<search index>#<cipher>#<key version>##" ("$" around a phone's): here the
        // cipher is the Base64 of the value behind the 16 bytes of its MD5.
        static string Seal(string s, char p)
        {
            if (string.IsNullOrEmpty(s)) return s;
            byte[] v = Encoding.UTF8.GetBytes(s);
            using (MD5 m = MD5.Create())
            {
                return p + Util.Md5(s).Substring(0, 8) + p + Convert.ToBase64String(m.ComputeHash(v).Concat(v).ToArray()) + p + "1" + p + p;
            }
        }

        // The value behind a cipher of Seal, or null.
        static string Open(string c)
        {
            if (string.IsNullOrEmpty(c) || (c[0] != '#' && c[0] != '$')) return null;
            string[] parts = c.Split(new[] { c[0] }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                byte[] b = parts.Length == 3 ? Convert.FromBase64String(parts[1]) : null;
                return b == null || b.Length < 16 ? null : Encoding.UTF8.GetString(b, 16, b.Length - 16);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static JObject Address(JObject t, string detail)
        {
            return new JObject
            {
                ["province"] = Name(t["receiver_state"]), ["city"] = Name(t["receiver_city"]), ["town"] = Name(t["receiver_district"]),
                ["street"] = Name(t["receiver_town"]), ["detail"] = detail
            };
        }

        // A shop order as Douyin shows it: amounts in fen, times in seconds.
        static JObject Order(JObject t)
        {
            int state = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))];
            Func<string, long> sec = f => string.IsNullOrEmpty((string)t[f]) ? 0 : Util.Seconds((string)t[f]);
            bool encrypted = t["oaid"] != null;
            Func<string, char, string> shown = (f, p) => encrypted ? Seal((string)t[f], p) : (string)t[f];
            JObject addr = Address(t, shown("receiver_address", '#'));
            if (encrypted) addr["encrypt_detail"] = addr["detail"];
            JObject o = new JObject
            {
                ["order_id"] = t["tid"], ["main_status"] = state, ["order_status"] = state, ["create_time"] = sec("created"), ["update_time"] = sec("modified"), ["pay_time"] = sec("pay_time"),
                ["post_addr"] = addr,
                ["mask_post_addr"] = new JObject { ["detail"] = Trades.Mask((string)t["receiver_address"], "address") },
                ["post_code"] = t["receiver_zip"], ["post_tel"] = shown("receiver_mobile", '$'), ["post_receiver"] = shown("receiver_name", '#'),
                ["mask_post_receiver"] = Trades.Mask((string)t["receiver_name"], "name"), ["mask_post_tel"] = Trades.Mask((string)t["receiver_mobile"], "phone"),
                ["doudian_open_id"] = t["buyer_nick"], ["open_address_id"] = t["oaid"], ["buyer_words"] = t["buyer_message"], ["seller_words"] = t["seller_memo"],
                ["seller_remark_stars"] = t["seller_flag"], ["ship_time"] = sec("consign_time"),
                ["logistics_info"] = new JArray(((JArray)t["orders"]).Where(o => o["invoice_no"] != null).GroupBy(o => (string)o["invoice_no"]).Select(g => new JObject
                {
                    ["company"] = g.First()["logistics_company"], ["company_name"] = g.First()["logistics_company"], ["tracking_no"] = g.Key,
                    ["ship_time"] = Util.Seconds((string)g.First()["consign_time"]), ["product_info"] = new JArray(g.Select(o => new JObject { ["sku_order_id"] = o["oid"] }))
                })),
                ["pay_amount"] = Fen(t["payment"]), ["platform_cost_amount"] = 0, ["post_amount"] = Fen(t["post_fee"]),
                ["sku_order_list"] = new JArray(((JArray)t["orders"]).Select(o => new JObject
                {
                    ["order_id"] = o["oid"], ["product_id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["item_num"] = o["num"], ["code"] = o["outer_sku_id"],
                    ["spec"] = new JArray(((string)o["sku_properties_name"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => new JObject { ["name"] = x.Split(':')[0], ["value"] = x.Substring(x.IndexOf(':') + 1) })),
                    ["product_name"] = o["title"], ["origin_amount"] = Fen(o["price"]), ["pay_amount"] = Fen(o["payment"]), ["platform_cost_amount"] = 0,
                    ["product_pic"] = o["pic_path"], ["main_status"] = codes[Math.Max(0, Array.IndexOf(states, (string)o["status"]))],
                    ["after_sale_info"] = new JObject { ["after_sale_status"] = refundCodes[Math.Max(0, Array.IndexOf(refundStates, (string)o["refund_status"]))] },
                    ["ship_time"] = o["consign_time"] == null ? 0 : Util.Seconds((string)o["consign_time"])
                }))
            };
            if (encrypted)
            {
                o["encrypt_post_tel"] = o["post_tel"];
                o["encrypt_post_receiver"] = o["post_receiver"];
            }
            return o;
        }

        static JObject Refund(JObject shop, JObject r)
        {
            JObject t = shop["trades"][(string)r["tid"] ?? ""] as JObject;
            JObject o = t?["orders"].OfType<JObject>().FirstOrDefault(x => (string)x["oid"] == (string)r["oid"]) ?? t?["orders"].OfType<JObject>().FirstOrDefault();
            return new JObject
            {
                ["aftersale_info"] = new JObject
                {
                    ["aftersale_id"] = r["refund_id"], ["related_id"] = r["tid"], ["aftersale_status"] = refundCodes[Math.Max(0, Array.IndexOf(refundStates, (string)r["status"]))],
                    ["aftersale_type"] = (bool?)r["has_good_return"] == true ? 0 : 1, ["apply_time"] = Util.Seconds((string)r["created"] ?? (string)r["modified"]),
                    ["update_time"] = Util.Seconds((string)r["modified"]), ["refund_amount"] = Fen(r["refund_fee"]), ["remark"] = r["desc"], ["got_pkg"] = 0
                },
                ["text_part"] = new JObject { ["reason_text"] = r["reason"], ["aftersale_type_text"] = (bool?)r["has_good_return"] == true ? "退货退款" : "仅退款" },
                ["order_info"] = new JObject
                {
                    ["related_order_info"] = new JArray(new JObject
                    {
                        ["sku_order_id"] = o?["oid"] ?? r["oid"], ["product_id"] = r["num_iid"] ?? o?["num_iid"], ["product_name"] = r["title"] ?? o?["title"],
                        ["pay_amount"] = Fen(o?["payment"]), ["aftersale_item_num"] = r["num"] ?? 1, ["price"] = Fen(r["price"] ?? o?["price"])
                    })
                }
            };
        }

        static JObject Decrypt(JObject q, JObject s, bool mask)
        {
            return new JObject
            {
                ["decrypt_infos"] = new JArray((q["cipher_infos"] ?? new JArray()).Select(c =>
                {
                    string plain = Open((string)c["cipher_text"]) ?? Trades.Plain(s, (string)c["auth_id"], (string)c["cipher_text"]);
                    return new JObject { ["auth_id"] = c["auth_id"], ["cipher_text"] = c["cipher_text"], ["decrypt_text"] = mask ? Trades.Mask(plain, null) : plain, ["err_no"] = 0 };
                }))
            };
        }

        // The browser's decryption: a shop's MC token opens the receiver of one of its orders, named as order.orderDetail
        // names it; the page that asks may be served from anywhere.
        static Reply WebDecrypt(Req r)
        {
            string token = r.Form["token"] ?? string.Empty;
            JObject shop = Store.Shops(P).FirstOrDefault(x => x["mc_tokens"]?[token] != null);
            JObject t = shop?["trades"][r.Form["order_id"] ?? string.Empty] as JObject;
            Reply reply = shop == null ? Error(30002, "token无效") : t == null ? Error(50002, "订单不存在：" + r.Form["order_id"]) : new JObject
            {
                ["err_no"] = 0, ["message"] = "success",
                ["data"] = new JObject { ["order_id"] = t["tid"], ["post_receiver"] = t["receiver_name"], ["post_tel"] = t["receiver_mobile"], ["post_addr"] = Address(t, (string)t["receiver_address"]) }
            };
            reply.Headers["Access-Control-Allow-Origin"] = "*";
            return reply;
        }

        static IEnumerable<string> Carriers(JObject s) { return ((JArray)s["waybill_accounts"]).Select(a => (string)a["cp_code"]).Distinct(); }

        static JObject CustomTemplates(JObject q, JObject s)
        {
            string cp = (string)q["logistics_code"];
            return new JObject
            {
                ["custom_template_data"] = new JArray(Carriers(s).Where(x => string.IsNullOrEmpty(cp) || x == cp).Select(x => new JObject
                {
                    ["logistics_code"] = x,
                    ["custom_template_infos"] = new JArray((s["custom_templates"] ?? new JArray()).Where(t => (string)t["logistics_code"] == x).Select(t => new JObject
                    {
                        ["custom_template_code"] = t["custom_template_code"], ["custom_template_name"] = t["custom_template_name"], ["parent_template_code"] = t["parent_template_code"],
                        ["custom_template_url"] = Program.Base + "/template/custom/" + t["custom_template_code"], ["custom_template_key_list"] = new JArray()
                    }))
                }))
            };
        }

        static JObject Token(JObject t) { return new JObject { ["access_token"] = t["access_token"], ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"], ["shop_id"] = t["shop_id"], ["shop_name"] = t["shop_name"] }; }

        // The compliance reports (order traces, the anti-spam logs of orders viewed and sent, order security events): kept
        // with the shop as sent.
        static JObject Log(string method, JObject q, JObject s)
        {
            ((JArray)(s["security_logs"] ?? (s["security_logs"] = new JArray()))).Add(new JObject { ["method"] = method, ["param"] = q, ["received"] = Util.Now() });
            return new JObject();
        }

        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["token.create"] = (q, s) => Token(Store.Token(P, (string)q["code"] ?? throw new Fail("code", "code无效"))),
            ["token.refresh"] = (q, s) => Token(Store.Token(P, (string)(Store.ByToken(P, (string)q["refresh_token"], true) ?? throw new Fail("token", "refresh_token已过期"))["name"])),
            ["address.list"] = (q, s) => new JObject { ["address_list"] = s["addresses"] ?? new JArray(), ["total"] = (s["addresses"] as JArray)?.Count ?? 0 },
            ["order.searchList"] = (q, s) =>
            {
                List<JObject> list = Trades.Between(s, "modified", Util.Unix((long)Util.N(q["update_time_start"])), q["update_time_end"] == null ? DateTime.MaxValue : Util.Unix((long)Util.N(q["update_time_end"])));
                long size = Util.L((string)q["size"], 40);
                return new JObject { ["total"] = list.Count, ["shop_order_list"] = new JArray(Trades.Page(list, Util.L((string)q["page"]) + 1, size).Select(Order)) };
            },
            ["order.orderDetail"] = (q, s) => new JObject { ["shop_order_detail"] = Order(Trades.Get(s, (string)q["shop_order_id"])) },
            ["order.addOrderRemark"] = (q, s) =>
            {
                Trades.Memo(Trades.Get(s, (string)q["order_id"]), ((string)q["remark"])?.Trim(), (string)q["is_add_star"] == "true" ? Util.L((string)q["star"]) : (long?)null);
                return new JObject();
            },
            ["order.logisticsAdd"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["order_id"]), (string)q["company_code"], (string)q["logistics_code"]); return new JObject(); },
            ["order.logisticsEdit"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["order_id"]), (string)q["company_code"], (string)q["logistics_code"], true); return new JObject(); },
            ["order.logisticsAddMultiPack"] = (q, s) =>
            {
                JObject t = Trades.Get(s, (string)q["order_id"]);
                foreach (JObject p in (q["pack_list"] ?? new JArray()).OfType<JObject>())
                {
                    Trades.Ship(t, (string)p["company_code"], (string)p["logistics_code"], false, p["shipped_order_info"]?.Select(x => (string)x["shipped_order_id"]));
                }
                return new JObject { ["pack_list"] = new JArray() };
            },
            ["order.getMCToken"] = (q, s) =>
            {
                string token = "mc" + Guid.NewGuid().ToString("N");
                JObject tokens = s["mc_tokens"] as JObject ?? (JObject)(s["mc_tokens"] = new JObject());
                tokens[token] = Util.Now();
                return new JObject { ["token"] = token };
            },
            ["order.batchDecrypt"] = (q, s) => Decrypt(q, s, false),
            ["order.batchSensitive"] = (q, s) => Decrypt(q, s, true),
            ["afterSale.List"] = (q, s) =>
            {
                DateTime from = Util.Unix((long)Util.N(q["update_start_time"] ?? q["start_time"])), to = q["update_end_time"] == null && q["end_time"] == null ? DateTime.MaxValue : Util.Unix((long)Util.N(q["update_end_time"] ?? q["end_time"]));
                List<JObject> list = ((JObject)s["refunds"]).Properties().Select(p => (JObject)p.Value)
                    .Where(r => q["order_id"] != null ? (string)r["tid"] == (string)q["order_id"] : Util.Date((string)r["modified"]) >= from && Util.Date((string)r["modified"]) <= to).ToList();
                return new JObject { ["total"] = list.Count, ["items"] = new JArray(Trades.Page(list, Util.L((string)q["page"]) + 1, (long)Util.N(q["size"] ?? 40)).Select(r => Refund(s, r))) };
            },
            ["logistics.listShopNetsite"] = (q, s) => new JObject
            {
                ["company_type"] = 1,
                ["netsites"] = new JArray(((JArray)s["waybill_accounts"]).OfType<JObject>().Where(a => (string)a["cp_code"] == (string)q["logistics_code"]).Select(a => new JObject
                {
                    ["netsite_code"] = a["branch_code"], ["netsite_name"] = a["branch_name"], ["amount"] = a["quantity"].ToString(),
                    ["sender_address"] = new JArray(new JObject
                    {
                        ["province_name"] = a["address"]?["province"], ["city_name"] = a["address"]?["city"], ["district_name"] = a["address"]?["district"],
                        ["street_name"] = a["address"]?["town"], ["detail_address"] = a["address"]?["detail"]
                    })
                }))
            },
            ["logistics.newCreateOrder"] = (q, s) => new JObject
            {
                ["ebill_infos"] = new JArray((q["order_infos"] ?? new JArray()).Select(o =>
                {
                    JObject w = Waybills.Issue(s, (string)q["logistics_code"], (string)o["order_id"], (string)o["order_id"], o["receiver_info"], q["sender_info"]);
                    return new JObject { ["order_id"] = o["order_id"], ["pack_id"] = o["pack_id"], ["track_no"] = w["waybill_code"], ["sort_code"] = "", ["package_center_code"] = "" };
                })),
                ["err_infos"] = new JArray()
            },
            // The print templates: a standard one for each carrier the shop has a waybill account with (template_type 1 is
            // the one-part 76x130 label); custom templates are those the shop designed ("custom_templates": [{logistics_code,
            // custom_template_code, custom_template_name, parent_template_code}]).
            ["logistics.templateList"] = (q, s) => new JObject
            {
                ["template_data"] = new JArray(Carriers(s).Select((cp, i) => new JObject
                {
                    ["logistics_code"] = cp,
                    ["template_infos"] = new JArray(new JObject
                    {
                        ["template_code"] = "dy_" + cp + "_76", ["template_name"] = cp + "一联单76*130", ["template_url"] = Program.Base + "/template/" + cp,
                        ["template_id"] = 1000 + i, ["template_type"] = 1, ["version"] = 2
                    })
                }))
            },
            ["logistics.customTemplateList"] = (q, s) => CustomTemplates(q, s),
            ["logistics.getCustomTemplateList"] = (q, s) => CustomTemplates(q, s),
            // The print data of drawn waybills, sealed for the print component (which opens it with the shop's key); a number
            // not drawn or cancelled comes back among err_infos.
            ["logistics.waybillApply"] = (q, s) =>
            {
                JArray infos = new JArray(), errors = new JArray();
                foreach (JToken a in q["waybill_applies"] ?? new JArray())
                {
                    JObject w = s["waybills"][(string)a["track_no"] ?? ""] as JObject;
                    if (w == null || (string)w["status"] != "issued")
                    {
                        errors.Add(new JObject { ["track_no"] = a["track_no"], ["err_code"] = 50002, ["err_msg"] = (w == null ? "面单号不存在：" : "面单已取消：") + a["track_no"] });
                        continue;
                    }
                    string[] seal = Waybills.Seal(w);
                    infos.Add(new JObject { ["track_no"] = w["waybill_code"], ["print_data"] = seal[0], ["sign"] = seal[1] });
                }
                return new JObject { ["waybill_infos"] = infos, ["err_infos"] = errors };
            },
            ["trace.batchRecord"] = (q, s) => Log("trace.batchRecord", q, s),
            ["antispam.orderQuery"] = (q, s) => Log("antispam.orderQuery", q, s),
            ["antispam.orderSend"] = (q, s) => Log("antispam.orderSend", q, s),
            ["security.batchReportOrderSecurityEvent"] = (q, s) => Log("security.batchReportOrderSecurityEvent", q, s),
            ["logistics.cancelOrder"] = (q, s) => { Waybills.Cancel(s, (string)q["track_no"]); return new JObject { ["cancel_result"] = new JObject { ["success"] = true } }; },
        };
    }
}
