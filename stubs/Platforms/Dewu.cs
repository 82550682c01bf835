// Stands in for Dewu's open API (setting DeWuApiProxyUrl: JSON posts to "?api=/dop/api/v1/..." with app_key,
// access_token, timestamp and an md5 sign of the sorted url-encoded "k=v&..." + secret; answers {"code":200,"data":...})
// and its OAuth token service (/api/v1/h5/passport/v1/oauth2/token and refresh_token).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class Dewu
    {
        /// <summary>
        /// Every signed call and token request is checked against this one secret, whatever app_key
        /// it names, unlike the real service, which signs with the secret of the app that calls.
        /// </summary>
        const string P = "DW", Secret = "YOUR_APP_SECRET";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly string[] codes = { "1000", "2000", "3000", "4000", "8010" };

        public static Reply Handle(Req r)
        {
            JObject q = string.IsNullOrWhiteSpace(r.Body) ? new JObject() : Util.Parse(r.Body);
            if (r.Path.Contains("/oauth2/")) return Token(r, q);
            string text = string.Join("&", q.Properties().Where(p => p.Name != "sign").OrderBy(p => p.Name, Comparer<string>.Default)
                .Select(p => new { p.Name, V = Text(p.Value) }).Where(x => x.V.Length > 0).Select(x => x.Name + "=" + Encode(x.V)));
            if (Util.Md5(text + Secret) != (string)q["sign"]) return Error(1001, "签名错误");
            Func<JObject, JObject, JToken> m;
            if (!methods.TryGetValue(r.Form["api"] ?? r.Path, out m)) return Error(404, "api不存在：" + r.Form["api"]);
            JObject shop = Store.ByToken(P, (string)q["access_token"]);
            if (shop == null) return Error(5044, "token信息无效");
            try
            {
                return new JObject { ["code"] = 200, ["msg"] = "success", ["data"] = m(q, shop) };
            }
            catch (Fail f)
            {
                return Error(500, f.Message);
            }
        }

        static string Text(JToken v)
        {
            if (v.Type == JTokenType.Array) return string.Join(",", v.Select(x => x.Type == JTokenType.String ? (string)x : x.ToString(Newtonsoft.Json.Formatting.None)));
            if (v.Type == JTokenType.Boolean) return (bool)v ? "true" : "false";
            return v.Type == JTokenType.Object ? v.ToString(Newtonsoft.Json.Formatting.None) : v.Type == JTokenType.Null ? "" : v.ToString();
        }

        // The caller's url encoding: letters, digits and ()*-.!_ stay, a space is '+', other bytes %XX.
        static string Encode(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (char.IsLetterOrDigit(c) && b < 128 || "()*-.!_".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        static JObject Error(int code, string msg) { return new JObject { ["code"] = code, ["msg"] = msg }; }

        static JObject Order(JObject t)
        {
            JObject addr = new JObject
            {
                ["province"] = t["receiver_state"], ["city"] = t["receiver_city"], ["district"] = t["receiver_district"], ["street"] = t["receiver_town"],
                ["detail_address"] = Trades.Mask((string)t["receiver_address"], "address"), ["name"] = t["receiver_name"], ["mobile"] = t["receiver_mobile"]
            };
            JObject o = (JObject)t["orders"].First();
            return new JObject
            {
                ["order_no"] = t["tid"], ["order_status"] = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))], ["create_time"] = t["created"], ["modify_time"] = t["modified"],
                ["pay_time"] = t["pay_time"], ["buyer_address"] = addr, ["delivery_address"] = Trades.Seal((string)t["receiver_address"]),
                ["buyer_only_address_id"] = (string)t["oaid"] ?? Util.Md5((string)t["receiver_name"] + "|" + t["receiver_mobile"] + "|" + t["receiver_address"], false), ["remark_content"] = t["seller_memo"], ["tag"] = t["seller_flag"],
                ["express_to_platform"] = t["out_sid"] == null ? null : new JObject { ["carrier"] = t["company_code"], ["express_no"] = t["out_sid"], ["delivery_time"] = t["consign_time"] },
                ["spu_id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["title"] = o["title"], ["qty"] = o["num"], ["sku_price"] = Util.Fen(o["price"]), ["logo_url"] = o["pic_path"],
                ["article_number"] = o["outer_iid"], ["merchant_sku_code"] = o["outer_sku_id"], ["properties"] = o["sku_properties_name"],
                ["trade_freight_info"] = new JObject { ["freight"] = Util.Fen(t["post_fee"]) }, ["pay_amount"] = Util.Fen(t["payment"]), ["amount"] = Util.Fen(t["payment"])
            };
        }

        static JObject List(JObject q, JObject s)
        {
            if (q["order_no"] != null) return new JObject { ["orders"] = new JArray(Order(Trades.Get(s, (string)q["order_no"]))) };
            bool created = q["start_created"] != null;
            List<JObject> list = Trades.Between(s, created ? "created" : "modified", Util.Date((string)(q["start_created"] ?? q["start_modified"])), Util.Date((string)(q["end_created"] ?? q["end_modified"]), DateTime.MaxValue));
            return new JObject { ["total_results"] = list.Count, ["orders"] = new JArray(Trades.Page(list, (long)Util.N(q["page_no"] ?? 1), (long)Util.N(q["page_size"] ?? 50)).Select(Order)) };
        }

        static readonly Dictionary<string, Func<JObject, JObject, JToken>> methods = new Dictionary<string, Func<JObject, JObject, JToken>>
        {
            ["/dop/api/v1/common/merchant/base/info"] = (q, s) => new JObject { ["merchant_id"] = s["id"], ["merchant_name"] = s["name"] },
            ["/dop/api/v1/order/brand_deliver/list"] = List,
            ["/dop/api/v1/order/brand_deliver/increment"] = List,
            ["/dop/api/v1/order/brand_deliver/query_seller_address"] = (q, s) => new JObject { ["list"] = s["addresses"] ?? new JArray() },
            ["/dop/api/v1/order/add_remark"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["order_no"]), (string)q["remark"], null); return new JObject(); },
            ["/dop/api/v1/order/operate_tag"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["order_no"]), null, (long)Util.N(q["tag"])); return new JObject(); },
            // The address behind an order's delivery_address (biz_no the order).
            ["/dop/api/v1/common/decrypt"] = (q, s) => Trades.Plain(s, (string)q["biz_no"], (string)q["cipher_text"]),
            // The requested carriers (carrier_list) the shop has waybill accounts of.
            ["/dop/api/v1/order/brand_deliver/query_electronic_sheet_carriers"] = (q, s) => new JObject
            {
                ["carrier_info_list"] = new JArray(((JArray)s["waybill_accounts"]).OfType<JObject>().Where(a => (q["carrier_list"] ?? new JArray()).Any(c => (string)c == (string)a["cp_code"]))
                    .Select(a => new JObject { ["carrier"] = a["cp_code"] }))
            },
            ["/dop/api/v1/order/brand_deliver/delivery"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["order_no"]), (string)q["express_type"], (string)q["express_no"]); return new JObject(); },
        };

        static Reply Token(Req r, JObject q)
        {
            bool refresh = r.Path.EndsWith("refresh_token");
            if ((string)q["client_secret"] != Secret) return Error(1001, "client_secret错误");
            // On the first sign-in the authorization code is taken as the shop's name, and any
            // non-empty code is accepted; it makes or finds that shop. The real token service
            // accepts only a code it issued.
            string name = refresh ? (string)Store.ByToken(P, (string)q["refresh_token"], true)?["name"] : (string)q["authorization_code"];
            if (string.IsNullOrEmpty(name)) return Error(5044, "token信息无效");
            JObject t = Store.Token(P, name);
            return new JObject
            {
                ["code"] = 200, ["msg"] = "success",
                ["data"] = new JObject
                {
                    ["access_token"] = t["access_token"], ["access_token_expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"],
                    ["refresh_token_expires_in"] = t["refresh_expires_in"], ["open_id"] = t["shop_id"].ToString()
                }
            };
        }
    }
}
