// Stands in for the Kuaishou shop open API (setting KuaiShouApiProxyUrl): GET or form POST to /<method as path> with
// appkey, method, timestamp, version, access_token, param (JSON) and, where the caller signs, signMethod and an md5
// sign over "k=v&...&signSecret=..."; answers {"result":1,"data":...} or {"result":N,"error_msg":...}.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class Kuaishou
    {
        const string P = "KS", SignSecret = "YOUR_SIGN_SECRET", ClientSecret = "YOUR_KUAISHOU_CLIENT_SECRET";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly int[] codes = { 10, 30, 40, 70, 80 };
        static readonly string[] refundStates = { "WAIT_SELLER_AGREE", "SELLER_REFUSE_BUYER", "WAIT_BUYER_RETURN_GOODS", "WAIT_SELLER_CONFIRM_GOODS", "SUCCESS", "CLOSED" };
        static readonly int[] refundCodes = { 10, 20, 30, 40, 60, 70 };

        public static Reply Handle(Req r)
        {
            string method = r.Headers["ksapi-method"] ?? r.Form["method"] ?? r.Path.Trim('/').Replace('/', '.');
            if (method.StartsWith("oauth2.")) return OAuth(r, method);
            if (r.Form["sign"] != null)
            {
                string text = string.Join("&", Util.Pairs(r.Form).Where(kv => kv.Key != "sign" && !string.IsNullOrEmpty(kv.Value)).OrderBy(kv => kv.Key, Comparer<string>.Default).Select(kv => kv.Key + "=" + kv.Value));
                if (Util.Md5(text + "&signSecret=" + SignSecret, false) != r.Form["sign"]) return Error(17, "签名错误");
            }
            Func<JObject, JObject, JToken> m;
            if (!methods.TryGetValue(method, out m)) return Error(21, "方法不存在：" + method);
            JObject shop = Store.ByToken(P, r.Form["access_token"]);
            if (shop == null) return Error(28, "access_token过期");
            try
            {
                return new JObject { ["result"] = 1, ["error_msg"] = "SUCCESS", ["data"] = m(Util.Parse(r.Form["param"] ?? "{}"), shop) };
            }
            catch (Fail f)
            {
                return Error(802000, f.Message);
            }
        }

        // A seller flag 1..5 as its tag code (red, yellow, green, blue, purple); none otherwise.
        static string Flag(long f) { return f >= 1 && f <= 5 ? new[] { "red", "yellow", "green", "blue", "purple" }[f - 1] + "_flag_tag_order" : string.Empty; }

        static JObject Error(int code, string msg) { return new JObject { ["result"] = code, ["error_msg"] = msg }; }

        static long Ms(string s) { return string.IsNullOrEmpty(s) ? 0 : Util.Seconds(s) * 1000; }

        // An order as Kuaishou shows it: one item line, amounts in fen, times in milliseconds.
        static JObject Order(JObject t)
        {
            JObject o = (JObject)t["orders"].First();
            return new JObject
            {
                ["orderBaseInfo"] = new JObject
                {
                    ["oid"] = t["tid"], ["buyerNick"] = t["buyer_nick"], ["buyerOpenId"] = t["buyer_nick"], ["createTime"] = Ms((string)t["created"]),
                    ["updateTime"] = Ms((string)t["modified"]), ["payTime"] = Ms((string)t["pay_time"]), ["sendTime"] = Ms((string)t["consign_time"]),
                    ["remark"] = t["buyer_message"], ["status"] = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))], ["totalFee"] = Util.Fen(t["payment"]) - Util.Fen(t["post_fee"]),
                    ["expressFee"] = Util.Fen(t["post_fee"])
                },
                ["orderNote"] = new JObject { ["orderNoteInfo"] = new JArray(new JObject { ["note"] = t["seller_memo"], ["flagTagCode"] = Flag((long)Util.N(t["seller_flag"])) }) },
                ["orderAddress"] = new JObject
                {
                    ["consignee"] = t["receiver_name"], ["desensitiseConsignee"] = Trades.Mask((string)t["receiver_name"], "name"), ["mobile"] = t["receiver_mobile"],
                    ["desensitiseMobile"] = Trades.Mask((string)t["receiver_mobile"], "phone"), ["address"] = t["receiver_address"],
                    ["desensitiseAddress"] = Trades.Mask((string)t["receiver_address"], "address"), ["province"] = t["receiver_state"], ["city"] = t["receiver_city"],
                    ["district"] = t["receiver_district"], ["town"] = t["receiver_town"]
                },
                ["orderLogisticsInfo"] = t["out_sid"] == null ? new JArray() : new JArray(new JObject { ["expressNo"] = t["out_sid"], ["expressCode"] = t["company_code"] }),
                ["orderItemInfo"] = new JObject
                {
                    ["itemId"] = o["num_iid"], ["skuId"] = o["sku_id"], ["itemTitle"] = o["title"], ["itemPicUrl"] = o["pic_path"], ["skuNick"] = o["outer_sku_id"],
                    ["skuDesc"] = o["sku_properties_name"], ["num"] = o["num"], ["price"] = Util.Fen(o["price"]), ["discountFee"] = 0
                },
                ["orderRefundList"] = new JArray()
            };
        }

        static JObject Refund(JObject r)
        {
            return new JObject
            {
                ["refundId"] = r["refund_id"], ["oid"] = r["tid"], ["status"] = refundCodes[Math.Max(0, Array.IndexOf(refundStates, (string)r["status"]))],
                ["handlingWay"] = (bool?)r["has_good_return"] == true ? 2 : 1, ["createTime"] = Ms((string)r["created"] ?? (string)r["modified"]), ["updateTime"] = Ms((string)r["modified"]),
                ["refundReasonDesc"] = r["reason"], ["refundDesc"] = r["desc"], ["refundFee"] = Util.Fen(r["refund_fee"]), ["productNum"] = r["num"] ?? 1,
                ["itemId"] = r["num_iid"], ["skuId"] = r["sku_id"]
            };
        }

        static List<JObject> Refunds(JObject s) { return ((JObject)s["refunds"]).Properties().Select(p => (JObject)p.Value).ToList(); }

        static readonly Dictionary<string, Func<JObject, JObject, JToken>> methods = new Dictionary<string, Func<JObject, JObject, JToken>>
        {
            ["open.user.seller.get"] = (q, s) => new JObject { ["name"] = s["name"], ["sellerId"] = s["id"] },
            // Cursor paging: the cursor is the offset, "nomore" at the end.
            ["open.order.cursor.list"] = (q, s) => CursorPage(Trades.Between(s, "modified", Util.Date((string)q["beginTime"]), Util.Date((string)q["endTime"], DateTime.MaxValue))
                .Where(t => (long)Util.N(q["orderViewStatus"]) <= 1 || codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))] == (long)Util.N(q["orderViewStatus"])).Select(Order).ToList(), q, "cursor", "orderList"),
            ["open.seller.order.pcursor.list"] = (q, s) => CursorPage(Trades.All(s).Select(Order).ToList(), q, "pcursor", "orderList"),
            ["open.order.detail"] = (q, s) => Order(Trades.Get(s, (string)q["oid"])),
            ["open.seller.order.goods.deliver"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["orderId"]), (string)q["expressCode"], (string)q["expressNo"]); return new JObject(); },
            ["open.seller.order.logistics.update"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["orderId"]), (string)q["expressCode"], (string)q["expressNo"], true); return new JObject(); },
            // Another package of a shipped order: its carrier (Kuaishou's id) and number, kept after the first.
            ["open.seller.order.goods.logistics.append"] = (q, s) =>
            {
                JObject t = Trades.Get(s, (string)q["oid"]);
                if ((string)t["status"] != Trades.Sent) throw new Fail("trade-state", "订单未发货，不能追加运单号");
                ((JArray)(t["append_logistics"] ?? (t["append_logistics"] = new JArray()))).Add(new JObject { ["expressCode"] = q["expressCode"], ["expressNo"] = q["expressNo"] });
                t["modified"] = Util.Now();
                return new JObject();
            },
            ["open.seller.order.note.add"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["orderId"]), ((string)q["note"])?.Trim('\0'), q["flag"] == null ? (long?)null : (long)q["flag"]); return new JObject(); },
            ["open.order.decrypt.batch"] = (q, s) => new JObject
            {
                ["batchDecryptResultList"] = new JArray((q["batchDecryptList"] ?? new JArray()).Select(d => new JObject
                {
                    ["bizId"] = d["bizId"], ["encryptedData"] = d["encryptedData"], ["decryptedData"] = Trades.Plain(s, (string)d["bizId"], (string)d["encryptedData"])
                }))
            },
            ["open.seller.order.refund.pcursor.list"] = (q, s) =>
            {
                List<JObject> list = Refunds(s).Where(r => Util.Date((string)r["modified"]) >= Util.Date((string)q["beginTime"]) && Util.Date((string)r["modified"]) <= Util.Date((string)q["endTime"], DateTime.MaxValue)).Select(Refund).ToList();
                JObject page = CursorPage(list, q, "pcursor", "refundOrderInfoList");
                page["totalSize"] = list.Count;
                return page;
            },
            ["open.seller.order.refund.detail"] = (q, s) => Refund(Refunds(s).FirstOrDefault(r => (string)r["refund_id"] == (string)q["refundId"]) ?? throw new Fail("refund", "售后单不存在")),
            ["open.express.subscribe.query"] = (q, s) => new JArray(((JArray)s["waybill_accounts"]).OfType<JObject>().Where(a => q["expressCompanyCode"] == null || (string)a["cp_code"] == (string)q["expressCompanyCode"]).Select(a => new JObject
            {
                ["netSiteCode"] = a["branch_code"], ["netSiteName"] = a["branch_name"], ["availableQuantity"] = a["quantity"], ["expressCompanyType"] = a["cp_type"] ?? 1, ["settleAccount"] = a["settle_account"],
                ["senderAddress"] = new JArray(new JObject
                {
                    ["provinceName"] = a["address"]?["province"], ["cityName"] = a["address"]?["city"], ["districtName"] = a["address"]?["district"], ["streetName"] = a["address"]?["town"], ["detailAddress"] = a["address"]?["detail"]
                })
            })),
            ["open.express.ebill.get"] = (q, s) => new JArray((q["getEbillOrderRequest"] ?? new JArray()).Select(d =>
            {
                try
                {
                    JObject w = Waybills.Issue(s, (string)d["expressCompanyCode"], (string)d["requestId"], (string)d["tradeOrderCode"], d["receiverContract"] ?? d["receiverAddress"], d["senderContract"] ?? d["senderAddress"]);
                    return new JObject { ["requestId"] = d["requestId"], ["baseResponse"] = new JObject { ["success"] = true, ["message"] = "" }, ["data"] = new JArray(new JObject { ["waybillCode"] = w["waybill_code"], ["printData"] = w["print_data"] }) };
                }
                catch (Fail f)
                {
                    return new JObject { ["requestId"] = d["requestId"], ["baseResponse"] = new JObject { ["success"] = false, ["message"] = f.Message } };
                }
            })),
            ["open.express.ebill.cancel"] = (q, s) => { Waybills.Cancel(s, (string)q["waybillCode"]); return new JObject { ["success"] = true }; },
            // The print templates: a standard one (waybillType 1, the one-part 76x130 label) for each carrier the shop has a
            // waybill account with, or the one asked for; custom templates are those the shop designed ("custom_templates":
            // [{expressCompanyCode, customTemplateCode, customTemplateName, standardTemplateCode}]).
            ["open.express.standard.template.list.get"] = (q, s) => new JArray(((JArray)s["waybill_accounts"]).Select(a => (string)a["cp_code"]).Distinct()
                .Where(cp => string.IsNullOrEmpty((string)q["expressCompanyCode"]) || cp == (string)q["expressCompanyCode"]).Select(cp => new JObject
                {
                    ["expressCompanyCode"] = cp, ["templateCode"] = "ks_" + cp + "_76", ["templateName"] = cp + "一联单76*130", ["templateUrl"] = Program.Base + "/template/" + cp, ["waybillType"] = 1
                })),
            ["open.express.custom.tempate.list.query"] = (q, s) => new JArray((s["custom_templates"] ?? new JArray()).Select(t => new JObject
            {
                ["expressCompanyCode"] = t["expressCompanyCode"], ["customTemplateCode"] = t["customTemplateCode"], ["customTemplateName"] = t["customTemplateName"],
                ["standardTemplateCode"] = t["standardTemplateCode"], ["customTemplateUrl"] = Program.Base + "/template/custom/" + t["customTemplateCode"], ["type"] = q["type"] ?? 1,
                ["placeholderKeys"] = new JArray()
            })),
            ["open.security.log.login"] = (q, s) => Log("open.security.log.login", q, s),
            ["open.security.log.order"] = (q, s) => Log("open.security.log.order", q, s),
            ["open.security.log.open"] = (q, s) => Log("open.security.log.open", q, s),
            ["open.security.log.sql"] = (q, s) => Log("open.security.log.sql", q, s),
        };

        // The compliance logs (sign-ins, orders viewed, orders handed on, SQL run), which Kuaishou takes from the app's own
        // servers (the backend's KuaiShouApi.aspx relays them): kept with the shop as sent.
        static JToken Log(string method, JObject q, JObject s)
        {
            ((JArray)(s["security_logs"] ?? (s["security_logs"] = new JArray()))).Add(new JObject { ["method"] = method, ["param"] = q, ["received"] = Util.Now() });
            return null;
        }

        static JObject CursorPage(List<JObject> list, JObject q, string cursorName, string listName)
        {
            int from = (int)Util.L((string)q[cursorName]), size = (int)Math.Max(1, Util.N(q["pageSize"] ?? 50));
            List<JObject> page = list.Skip(from).Take(size).ToList();
            return new JObject { [listName] = new JArray(page), [cursorName] = from + size >= list.Count ? "nomore" : (from + size).ToString() };
        }

        // The sign-in service: app_id/app_secret with a code (the shop's name) or a refresh token.
        static Reply OAuth(Req r, string method)
        {
            if (r.Form["app_secret"] != ClientSecret) return Error(100, "app_secret错误");
            // Any non-empty code is accepted here and taken as the shop's name, so the same code
            // signs in again and again, unlike Kuaishou, where the code is issued once at
            // authorization and stops working after it is used or expires.
            string name = method == "oauth2.refresh_token" ? (string)Store.ByToken(P, r.Form["refresh_token"], true)?["name"] : r.Form["code"];
            if (string.IsNullOrEmpty(name)) return Error(101, "code或refresh_token无效");
            JObject t = Store.Token(P, name);
            return new JObject
            {
                ["result"] = 1, ["access_token"] = t["access_token"], ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"],
                ["refresh_token_expires_in"] = t["refresh_expires_in"], ["open_id"] = t["shop_id"].ToString(), ["scopes"] = new JArray()
            };
        }
    }
}
