// Stands in for the WeChat shop (视频号小店) API (setting WXApiProxyUrl): JSON posts to /channels/ec/<...> with the
// shop's access_token (and shopid) in the query, answered {"errcode":0,...} or {"errcode":N,"errmsg":...}; amounts in
// fen, times in seconds. Also the service market's order list (/product/service/get_order_list) the expiry check reads
// and the open platform's authorization calls (/cgi-bin/component/...) the app's backend makes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    /// <summary>
    /// Answers the shop API by its request path. The service market's order list and the
    /// /cgi-bin/component/ calls are answered before any token check. Every other path must name a
    /// handler in methods, whose shop is found by access_token. The handler's object is returned
    /// with errcode 0 and errmsg ok put first, or errcode 10020001 with the message when it throws
    /// a Fail. Handlers pass the shop's trades, refunds, items and waybill accounts to Trades,
    /// Store and Waybills, with amounts converted by Util.Fen and times by Util.Seconds.
    /// </summary>
    public static class WeChat
    {
        const string P = "WX";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly int[] codes = { 10, 20, 30, 100, 200 };
        static readonly string[] refundStates = { "WAIT_SELLER_AGREE", "SELLER_REFUSE_BUYER", "WAIT_BUYER_RETURN_GOODS", "WAIT_SELLER_CONFIRM_GOODS", "SUCCESS", "CLOSED" };
        static readonly string[] refundCodes = { "MERCHANT_PROCESSING", "MERCHANT_REJECT_REFUND", "USER_WAIT_RETURN", "MERCHANT_WAIT_RECEIPT", "MERCHANT_REFUND_SUCCESS", "USER_CANCELD" };

        public static Reply Handle(Req r)
        {
            // The service market: this app has no paid service order.
            if (r.Path == "/product/service/get_order_list") return new JObject { ["errcode"] = 0, ["errmsg"] = "ok", ["service_order_list"] = new JArray() };
            // These calls are answered without any component_access_token check, which WeChat's
            // open platform requires on them.
            if (r.Path.StartsWith("/cgi-bin/component/")) return Component(r);
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(r.Path, out m)) return Error(48001, "api unauthorized: " + r.Path);
            JObject shop = Store.ByToken(P, r.Form["access_token"]);
            if (shop == null) return Error(40001, "invalid credential, access_token is invalid or not latest");
            try
            {
                JObject o = m(Util.Parse(string.IsNullOrEmpty(r.Body) ? "{}" : r.Body), shop);
                o.AddFirst(new JProperty("errmsg", "ok"));
                o.AddFirst(new JProperty("errcode", 0));
                return o;
            }
            catch (Fail f)
            {
                return Error(10020001, f.Message);
            }
        }

        static JObject Error(int code, string msg) { return new JObject { ["errcode"] = code, ["errmsg"] = msg }; }

        // The open platform's third-party calls the app's backend makes when a shop authorizes it: api_query_auth turns
        // the authorization code (the shop's name here) into the authorizer's appid and tokens, api_get_authorizer_info
        // names the shop of an appid.
        static Reply Component(Req r)
        {
            JObject q = Util.Parse(string.IsNullOrEmpty(r.Body) ? "{}" : r.Body);
            if (r.Path == "/cgi-bin/component/api_query_auth")
            {
                string code = (string)q["authorization_code"];
                if (string.IsNullOrEmpty(code)) return Error(61010, "invalid authorization_code");
                JObject t = Store.Token(P, code);
                return new JObject
                {
                    ["authorization_info"] = new JObject
                    {
                        ["authorizer_appid"] = AppId(Store.Shop(P, code)), ["authorizer_access_token"] = t["access_token"], ["expires_in"] = t["expires_in"],
                        ["authorizer_refresh_token"] = t["refresh_token"]
                    }
                };
            }
            if (r.Path == "/cgi-bin/component/api_get_authorizer_info")
            {
                JObject shop = Store.Shops(P).FirstOrDefault(x => AppId(x) == (string)q["authorizer_appid"]);
                if (shop == null) return Error(61003, "component is not authorized by this account");
                return new JObject { ["authorizer_info"] = new JObject { ["nick_name"] = shop["name"], ["user_name"] = "gh_" + Util.Md5((string)shop["name"], false).Substring(0, 12) }, ["authorization_info"] = new JObject { ["authorizer_appid"] = q["authorizer_appid"] } };
            }
            return Error(48001, "api unauthorized: " + r.Path);
        }

        static string AppId(JObject shop) { return (string)shop["appid"] ?? "wx" + Util.Md5((string)shop["name"], false).Substring(0, 16); }

        static long Sec(JToken s) { return string.IsNullOrEmpty((string)s) ? 0 : Util.Seconds((string)s); }

        static JArray SkuAttrs(JToken propertiesName)
        {
            return new JArray(((string)propertiesName ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => new JObject { ["attr_key"] = x.Split(':')[0], ["attr_value"] = x.Substring(x.IndexOf(':') + 1) }));
        }

        static JObject Address(JObject t, bool masked)
        {
            Func<string, string, string> f = (name, kind) => masked ? Trades.Mask((string)t[name], kind) : (string)t[name];
            return new JObject
            {
                ["user_name"] = f("receiver_name", "name"), ["tel_number"] = f("receiver_mobile", "phone"), ["postal_code"] = t["receiver_zip"], ["province_name"] = t["receiver_state"],
                ["city_name"] = t["receiver_city"], ["county_name"] = t["receiver_district"], ["detail_info"] = f("receiver_address", "address")
            };
        }

        // An order: a partly shipped one is 21; each shipped package lists its products.
        static JObject Order(JObject t, bool masked)
        {
            JArray orders = (JArray)t["orders"];
            int state = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))];
            if (state == 20 && orders.Any(o => (string)o["status"] == Trades.Sent)) state = 21;
            return new JObject
            {
                ["order_id"] = t["tid"], ["openid"] = t["buyer_nick"], ["create_time"] = Sec(t["created"]), ["update_time"] = Sec(t["modified"]), ["status"] = state,
                ["order_detail"] = new JObject
                {
                    ["price_info"] = new JObject
                    {
                        ["freight"] = Util.Fen(t["post_fee"]), ["product_price"] = Util.Fen(t["total_fee"]), ["order_price"] = Util.Fen(t["payment"]), ["discounted_price"] = Util.Fen(t["discount_fee"])
                    },
                    ["pay_info"] = new JObject { ["pay_time"] = Sec(t["pay_time"]) },
                    ["ext_info"] = new JObject { ["customer_notes"] = t["buyer_message"], ["merchant_notes"] = t["seller_memo"] },
                    ["delivery_info"] = new JObject
                    {
                        ["ship_done_time"] = (string)t["status"] == Trades.Sent ? Sec(t["consign_time"]) : 0, ["address_info"] = Address(t, masked),
                        ["delivery_product_info"] = new JArray(orders.Where(o => o["invoice_no"] != null).GroupBy(o => (string)o["invoice_no"]).Select(g => new JObject
                        {
                            ["waybill_id"] = g.Key, ["delivery_id"] = g.First()["logistics_company"], ["delivery_name"] = g.First()["logistics_company"], ["delivery_time"] = Sec(g.First()["consign_time"]),
                            ["product_infos"] = new JArray(g.Select(o => new JObject { ["product_id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["product_cnt"] = o["num"] }))
                        }))
                    },
                    ["product_infos"] = new JArray(orders.Select(o => new JObject
                    {
                        ["product_id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["title"] = o["title"], ["thumb_img"] = o["pic_path"], ["sku_code"] = o["outer_sku_id"], ["out_product_id"] = o["outer_iid"],
                        ["sku_cnt"] = o["num"], ["sale_price"] = Util.Fen(o["price"]), ["real_price"] = Util.Fen(o["payment"]), ["sku_attrs"] = SkuAttrs(o["sku_properties_name"]),
                        ["on_aftersale_sku_cnt"] = (string)o["refund_status"] == "NO_REFUND" || (string)o["refund_status"] == "SUCCESS" || (string)o["refund_status"] == "CLOSED" ? 0 : o["num"],
                        ["finish_aftersale_sku_cnt"] = (string)o["refund_status"] == "SUCCESS" ? o["num"] : 0
                    }))
                }
            };
        }

        static JObject Refund(JObject r)
        {
            return new JObject
            {
                ["after_sale_order_id"] = r["refund_id"], ["order_id"] = r["tid"], ["openid"] = r["buyer_nick"], ["status"] = refundCodes[Math.Max(0, Array.IndexOf(refundStates, (string)r["status"]))],
                ["type"] = (bool?)r["has_good_return"] == true ? "RETURN" : "REFUND", ["create_time"] = Sec(r["created"] ?? r["modified"]), ["update_time"] = Sec(r["modified"]),
                ["reason_text"] = r["reason"], ["details"] = new JObject { ["desc"] = r["desc"] }, ["refund_info"] = new JObject { ["amount"] = Util.Fen(r["refund_fee"]) },
                ["product_info"] = new JObject { ["product_id"] = r["num_iid"], ["sku_id"] = r["sku_id"], ["count"] = r["num"] ?? 1 },
                ["return_info"] = new JObject { ["waybill_id"] = r["sid"], ["delivery_name"] = r["company_name"] }
            };
        }

        // Ids by offset pages: next_key is the offset of the next page.
        static JObject Ids(IEnumerable<JToken> ids, JObject q, string listName, int size)
        {
            List<JToken> all = ids.ToList();
            int from = (int)Util.L((string)q["next_key"]);
            size = (int)Util.N(q["page_size"] ?? size);
            return new JObject { [listName] = new JArray(all.Skip(from).Take(size)), ["next_key"] = (from + size).ToString(), ["has_more"] = from + size < all.Count, ["total_num"] = all.Count };
        }

        // Shipping: each package ships the lines of its products (all lines when it names none).
        static JObject Deliver(JObject q, JObject s, bool resend)
        {
            JObject t = Trades.Get(s, (string)q["order_id"]);
            foreach (JObject p in (q["delivery_list"] ?? new JArray()).OfType<JObject>())
            {
                IEnumerable<string> skus = (p["product_infos"] ?? new JArray()).Select(x => (string)x["sku_id"]);
                Trades.Ship(t, (string)p["delivery_id"], (string)p["waybill_id"], resend, t["orders"].Where(o => skus.Contains((string)o["sku_id"])).Select(o => (string)o["oid"]));
            }
            return new JObject();
        }

        // A product has at least one SKU: one put in without SKUs has one without attributes, from its own fields.
        static JObject Product(JObject i)
        {
            JToken skus = i["skus"] != null && i["skus"].Any() ? i["skus"] : new JArray(new JObject { ["sku_id"] = i["num_iid"], ["outer_id"] = i["outer_id"], ["price"] = i["price"], ["quantity"] = i["num"] });
            return new JObject
            {
                ["product_id"] = i["num_iid"], ["title"] = i["title"], ["spu_code"] = i["outer_id"], ["head_imgs"] = i["pic_url"] == null ? new JArray() : new JArray(i["pic_url"]), ["min_price"] = Util.Fen(i["price"]),
                ["skus"] = new JArray(skus.Select(k => new JObject
                {
                    ["sku_id"] = k["sku_id"], ["sku_code"] = k["outer_id"], ["sale_price"] = Util.Fen(k["price"]), ["stock_num"] = k["quantity"],
                    ["sku_attrs"] = new JArray(Taobao.Props(k["properties_name"]).Select(a => new JObject { ["attr_key"] = a[2], ["attr_value"] = a[3] }))
                }))
            };
        }

        /// <summary>
        /// The order list filters only on update_time_range. Any status or create_time_range in the
        /// request is ignored, though WeChat filters on them.
        /// </summary>
        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["/channels/ec/order/list/get"] = (q, s) => Ids(Trades.Between(s, "modified", Util.Unix((long)Util.N(q["update_time_range"]?["start_time"])),
                q["update_time_range"]?["end_time"] == null ? DateTime.MaxValue : Util.Unix((long)Util.N(q["update_time_range"]["end_time"]))).Select(t => t["tid"]), q, "order_id_list", 100),
            ["/channels/ec/order/get"] = (q, s) => new JObject { ["order"] = Order(Trades.Get(s, (string)q["order_id"]), (bool?)q["encode_sensitive_info"] == true) },
            ["/channels/ec/order/sensitiveinfo/decode"] = (q, s) => new JObject { ["address_info"] = Address(Trades.Get(s, (string)q["order_id"]), false) },
            ["/channels/ec/order/delivery/send"] = (q, s) => Deliver(q, s, false),
            ["/channels/ec/order/deliveryinfo/update"] = (q, s) => Deliver(q, s, true),
            ["/channels/ec/order/merchantnotes/update"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["order_id"]), (string)q["merchant_notes"], null); return new JObject(); },
            ["/channels/ec/order/address/update"] = (q, s) =>
            {
                JToken a = q["user_address"] ?? new JObject();
                Trades.Address(Trades.Get(s, (string)q["order_id"]), (string)a["user_name"], (string)a["tel_number"], null, (string)a["province_name"], (string)a["city_name"], (string)a["county_name"], null, (string)a["detail_info"], (string)a["postal_code"]);
                return new JObject();
            },
            ["/channels/ec/aftersale/getaftersalelist"] = (q, s) => Ids(((JObject)s["refunds"]).Properties().Select(p => (JObject)p.Value)
                .Where(r => Util.Date((string)r["modified"]) >= Util.Unix((long)Util.N(q["begin_update_time"])) && (q["end_update_time"] == null || Util.Date((string)r["modified"]) <= Util.Unix((long)Util.N(q["end_update_time"]))))
                .Select(r => r["refund_id"]), q, "after_sale_order_id_list", 100),
            ["/channels/ec/aftersale/getaftersaleorder"] = (q, s) => new JObject { ["after_sale_order"] = Refund(s["refunds"][(string)q["after_sale_order_id"] ?? ""] as JObject ?? throw new Fail("refund", "售后单不存在")) },
            ["/channels/ec/product/get"] = (q, s) => new JObject { ["product"] = Product(s["items"][(string)q["product_id"] ?? ""] as JObject ?? throw new Fail("product", "商品不存在")) },
            // Status 5 is on sale; other statuses list the products off the shelves (approve_status "instock").
            ["/channels/ec/product/list/get"] = (q, s) => Ids(((JObject)s["items"]).Properties().Select(p => (JObject)p.Value)
                .Where(i => ((long)Util.N(q["status"]) == 5) == ((string)i["approve_status"] != "instock")).Select(i => i["num_iid"]), q, "product_ids", 30),
            // E-waybills on the shop's waybill accounts (cp_code is the delivery_id, branch_code the site).
            ["/channels/ec/logistics/ewaybill/biz/account/get"] = (q, s) => new JObject
            {
                ["account_list"] = new JArray(((JArray)s["waybill_accounts"]).Where(a => q["delivery_id"] == null || (string)a["cp_code"] == (string)q["delivery_id"]).Select(a => new JObject
                {
                    ["acct_id"] = (string)a["cp_code"] + ":" + a["branch_code"], ["delivery_id"] = a["cp_code"], ["available"] = a["quantity"],
                    ["site_info"] = new JObject { ["site_code"] = a["branch_code"], ["site_name"] = a["branch_name"] }
                }))
            },
            ["/channels/ec/logistics/ewaybill/biz/order/precreate"] = (q, s) => { Waybills.Account(s, (string)q["delivery_id"]); return new JObject { ["ewaybill_order_id"] = Store.Next().ToString() }; },
            ["/channels/ec/logistics/ewaybill/biz/order/create"] = (q, s) =>
            {
                JObject w = Waybills.Issue(s, (string)q["delivery_id"], (string)q["ewaybill_order_id"], (string)q["ec_order_list"]?[0]?["ec_order_id"], q["receiver"], q["sender"]);
                return new JObject { ["ewaybill_order_id"] = q["ewaybill_order_id"], ["waybill_id"] = w["waybill_code"], ["print_info"] = w["print_data"] };
            },
            ["/channels/ec/logistics/ewaybill/biz/order/cancel"] = (q, s) => { Waybills.Cancel(s, (string)q["waybill_id"]); return new JObject(); },
        };
    }
}
