// Stands in for Zhe800's ERP open API (setting Zhe800ApiProxyUrl): /api/erp/v2/sellers/seller_info.json,
// orders.json (update window, pages), orders/<tid>.json and orders/<tid>/deliver.json with app_key, access_token and
// an md5 sign keyed by the access token; an unknown token is answered HTTP 401. Its OAuth service .../oauth/token takes
// grant_type authorization_code (the code being the shop's name) or refresh_token.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class Zhe800
    {
        const string P = "ZH";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly string[] codes = { "1", "2", "3", "5", "7" };

        public static Reply Handle(Req r)
        {
            if (r.Path.EndsWith("/oauth/token")) return Token(r);
            string token = r.Form["access_token"];
            if (Util.Md5(token + Util.Joined(Util.Pairs(r.Form), Comparer<string>.Default, "sign") + token) != r.Form["sign"]) return new Reply("{\"error\":\"400\",\"error_description\":\"签名错误\"}", 400);
            JObject s = Store.ByToken(P, token);
            if (s == null) return new Reply("{\"error\":\"401\",\"error_description\":\"授权已过期\"}", 401);
            string path = r.Path.Substring(r.Path.IndexOf("/api/erp/v2/") + 12);
            try
            {
                if (path == "sellers/seller_info.json") return new JObject { ["id"] = s["id"], ["nickname"] = s["name"] };
                if (path == "orders.json")
                {
                    List<JObject> list = Trades.Between(s, "modified", Util.Date(r.Form["upstart_time"]), Util.Date(r.Form["upend_time"], DateTime.MaxValue))
                        .Where(t => r.Form["order_state"] == null || r.Form["order_state"] == "0" || Order(t)["status"].ToString() == r.Form["order_state"]).ToList();
                    return new JObject { ["total_num"] = list.Count, ["orders"] = new JArray(Trades.Page(list, Util.L(r.Form["page"], 1), Util.L(r.Form["per_page"], 50)).Select(Order)) };
                }
                // Any path other than the two above is read as orders/<tid>, so an unknown
                // endpoint is answered as an order lookup or delivery rather than refused as an
                // unknown API.
                string tid = path.Split('/')[1].Replace(".json", "");
                if (path.EndsWith("/deliver.json"))
                {
                    Trades.Ship(Trades.Get(s, tid), r.Form["express_company"], r.Form["express_no"]);
                    return new JObject { ["is_success"] = 1 };
                }
                return Order(Trades.Get(s, tid));
            }
            catch (Fail f)
            {
                return new JObject { ["is_success"] = 0, ["error"] = f.Code, ["error_description"] = f.Message };
            }
        }

        static Reply Token(Req r)
        {
            if (r.Form["client_secret"] != "YOUR_ZHE800_CLIENT_SECRET") return new Reply("{\"error\":\"invalid_client\",\"error_description\":\"client_secret错误\"}", 400);
            string name = r.Form["grant_type"] == "refresh_token" ? (string)Store.ByToken(P, r.Form["refresh_token"], true)?["name"] : r.Form["code"];
            if (string.IsNullOrEmpty(name)) return new Reply("{\"error\":\"invalid_grant\",\"error_description\":\"code或refresh_token无效\"}", 400);
            JObject t = Store.Token(P, name);
            return new JObject
            {
                ["access_token"] = t["access_token"], ["token_type"] = "bearer", ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"],
                ["re_expires_in"] = t["refresh_expires_in"], ["user_id"] = t["shop_id"], ["user_nick"] = name
            };
        }

        static JObject Order(JObject t)
        {
            return new JObject
            {
                ["id"] = t["tid"], ["nickname"] = t["buyer_nick"], ["buyer_comment"] = t["buyer_message"], ["seller_comment"] = t["seller_memo"], ["seller_comment_type"] = t["seller_flag"],
                ["postage"] = t["post_fee"], ["goods_price"] = t["total_fee"], ["discount_price"] = t["discount_fee"], ["order_price"] = t["payment"],
                ["address"] = new JObject
                {
                    ["name"] = t["receiver_name"], ["province"] = t["receiver_state"], ["city"] = t["receiver_city"], ["county"] = t["receiver_district"], ["address"] = t["receiver_address"],
                    ["postcode"] = t["receiver_zip"], ["phone"] = t["receiver_mobile"], ["tel"] = t["receiver_phone"]
                },
                ["created_at"] = t["created"], ["updated_at"] = t["modified"], ["pay_time"] = t["pay_time"], ["express_time"] = t["consign_time"], ["express_no"] = t["out_sid"],
                ["express_company"] = t["company_code"], ["status"] = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))],
                ["products"] = new JArray(t["orders"].Select(o => new JObject
                {
                    ["id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["num"] = o["outer_iid"], ["count"] = o["num"], ["seller_no"] = o["outer_sku_id"] ?? o["outer_iid"], ["name"] = o["title"], ["price"] = o["price"],
                    ["sku"] = new JArray(((string)o["sku_properties_name"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => new JObject { ["name"] = v.Split(':')[0], ["value"] = v.Substring(v.IndexOf(':') + 1) })),
                    ["refund_status"] = (string)o["refund_status"] == "NO_REFUND" ? "0" : (string)o["refund_status"] == "SUCCESS" ? "2" : "1", ["image"] = o["pic_path"]
                }))
            };
        }
    }
}
