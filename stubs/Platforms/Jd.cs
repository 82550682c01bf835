// Stands in for JD's open platform as the program reaches it: the backend's JD proxy jdapi.aspx beside the TOP proxy
// (and the ISV log service, setting JdLogProxyUrl): DefaultJdClient's md5-signed form posts (method, app_key,
// access_token, timestamp, v, format, 360buy_param_json, sign), answered {"<method>_responce":{"code":"0",...}} or
// {"error_response":{code, en_desc, zh_desc}}; the HuFu gateway jd/hufu_out.aspx (method, param_json with the
// shop's token), answered {"code":"0000",...} or {"code":..., "msg":...}; and the OAuth token exchange
// jd/oauth2/access_token (setting JdOAuthUrl; the code is the shop's name).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    /// <summary>
    /// Answers the program's JD calls from the shared store. Handle checks the md5 sign, looks the
    /// method up in the table and the shop up by access_token (the area and ISV log methods in open
    /// also run with no token at all), then runs the method on the parsed 360buy_param_json. It
    /// wraps the result as &lt;method&gt;_responce with code "0" and turns a Fail into business
    /// error 10100. HandleJd serves the token exchange, which hands out the store's token for the
    /// shop named by code, and the HuFu order calls, which find the shop by the token or session in
    /// their JSON. Orders, wares and skus are the store's Taobao-shaped records recast into JD's
    /// field names, with buyer and receiver fields masked except in getSensitiveData. Waybill
    /// methods issue and cancel numbers through Waybills on the shop's waybill accounts.
    /// </summary>
    public static class Jd
    {
        const string P = "JD", Secret = "YOUR_JD_APPSECRET";
        static readonly string[] states = { Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly string[] codes = { "WAIT_SELLER_STOCK_OUT", "WAIT_GOODS_RECEIVE_CONFIRM", "FINISHED_L", "TRADE_CANCELED" };
        static readonly string[] open = { "jingdong.areas.province.get", "jingdong.areas.city.get", "jingdong.areas.county.get", "jingdong.isv.uploadLoginLog",
            "jingdong.isv.uploadOrderInfoLog", "jingdong.isv.uploadThirdAppTransmitOrderInfoLog", "jingdong.isv.uploadDBOperationLog" };

        // jdapi.aspx: the JOS router calls.
        public static Reply Handle(Req r)
        {
            // Only the sign is checked here. An unknown app_key still passes as long as the sign
            // matches, where JD's router rejects it.
            string sign = Util.Md5(Secret + Util.Joined(Util.Pairs(r.Form), StringComparer.Ordinal, "sign") + Secret);
            if (sign != r.Form["sign"]) return Error("14", "Invalid signature", "签名无效");
            string method = r.Form["method"] ?? string.Empty;
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(method, out m)) return Error("21", "Invalid method", "方法不存在：" + method);
            JObject shop = Store.ByToken(P, r.Form["access_token"]);
            if (shop == null && (r.Form["access_token"] != null || !open.Contains(method))) return Error("19", "Invalid access_token", "access_token无效或已过期");
            try
            {
                JObject o = m(Util.Parse(r.Form["360buy_param_json"] ?? "{}"), shop);
                o.AddFirst(new JProperty("code", "0"));
                return new JObject { [method.Replace('.', '_') + "_responce"] = o };
            }
            catch (Fail f)
            {
                return Error("10100", "Business error", f.Message);
            }
        }

        static JObject Error(string code, string en, string zh) { return new JObject { ["error_response"] = new JObject { ["code"] = code, ["en_desc"] = en, ["zh_desc"] = zh } }; }

        static long Ms(JToken s) { return string.IsNullOrEmpty((string)s) ? 0 : Util.Seconds((string)s) * 1000; }

        // A stable numeric id for a name (JD's category attributes, sites and sorting centres are numbered).
        static long Id(string s) { return Convert.ToInt64(Util.Md5(s ?? "").Substring(0, 7), 16); }

        static IEnumerable<JObject> Items(JObject s) { return ((JObject)s["items"]).Properties().Select(x => (JObject)x.Value); }

        static IEnumerable<KeyValuePair<JObject, JObject>> Skus(JObject s)
        {
            return Items(s).SelectMany(i => (i["skus"] ?? new JArray()).OfType<JObject>().Select(k => new KeyValuePair<JObject, JObject>(i, k)));
        }

        static JObject Page(IEnumerable<JObject> list, JObject q, int size)
        {
            List<JObject> all = list.ToList();
            size = (int)Util.N(q["pageSize"] ?? size);
            return new JObject { ["page"] = new JObject { ["pageNo"] = q["pageNo"] ?? 1, ["pageSize"] = size, ["totalItem"] = all.Count, ["data"] = new JArray(Trades.Page(all, (long)Util.N(q["pageNo"] ?? 1), size)) } };
        }

        static bool Modified(JObject q, JToken ms)
        {
            DateTime m = Util.Unix((long)ms / 1000);
            return m >= Util.Date((string)q["startModifiedTime"]) && m <= Util.Date((string)q["endModifiedTime"], DateTime.MaxValue);
        }

        // An order as the HuFu gateway shows it: receiver masked (getSensitiveData gives it clear), amounts in yuan.
        static JObject Order(JObject t)
        {
            string state = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))];
            if ((string)t["status"] == Trades.WaitSend && t["orders"].Any(o => (string)o["refund_status"] == "WAIT_SELLER_AGREE")) state = "LOCKED";
            string region = (string)t["receiver_state"] + t["receiver_city"] + t["receiver_district"];
            return new JObject
            {
                ["orderId"] = t["tid"], ["payType"] = "4-在线支付", ["orderState"] = state, ["orderRemark"] = t["buyer_message"], ["orderStartTime"] = t["created"],
                ["paymentConfirmTime"] = t["pay_time"], ["orderEndTime"] = t["end_time"], ["modified"] = t["modified"], ["venderRemark"] = t["seller_memo"], ["pin"] = Trades.Mask((string)t["buyer_nick"], "name"),
                ["waybill"] = t["out_sid"], ["logisticsId"] = Util.L((string)t["company_code"]) > 0 ? t["company_code"] : null,
                ["orderTotalPrice"] = t["total_fee"], ["freightPrice"] = t["post_fee"], ["orderSellerPrice"] = Util.Money(Util.N(t["payment"]) - Util.N(t["post_fee"])),
                ["orderPayment"] = t["payment"], ["sellerDiscount"] = t["discount_fee"],
                ["consigneeInfo"] = new JObject
                {
                    ["fullname"] = Trades.Mask((string)t["receiver_name"], "name"), ["mobile"] = Trades.Mask((string)t["receiver_mobile"], "phone"),
                    ["telephone"] = Trades.Mask((string)t["receiver_phone"], "phone"), ["province"] = t["receiver_state"], ["city"] = t["receiver_city"],
                    ["county"] = t["receiver_district"], ["fullAddress"] = region + Trades.Mask((string)t["receiver_address"], "address")
                },
                ["itemInfoList"] = new JArray(t["orders"].Select(o => new JObject
                {
                    ["skuId"] = o["sku_id"], ["outerSkuId"] = o["outer_sku_id"], ["skuName"] = o["title"], ["wareId"] = o["num_iid"], ["jdPrice"] = o["price"],
                    ["itemTotal"] = o["num"], ["productNo"] = o["outer_iid"]
                }))
            };
        }

        static JObject Ware(JObject i)
        {
            return new JObject
            {
                ["wareId"] = i["num_iid"], ["title"] = i["title"], ["categoryId"] = i["cid"], ["wareStatus"] = (string)i["approve_status"] == "instock" ? 2 : 8,
                ["modified"] = Ms(i["modified"] ?? Util.Now()), ["itemNum"] = i["outer_id"], ["logo"] = i["pic_url"], ["jdPrice"] = i["price"], ["stockNum"] = i["num"],
                ["brandName"] = i["brand"], ["barCode"] = i["barcode"], ["weight"] = i["weight"]
            };
        }

        static JObject Sku(JObject i, JObject k)
        {
            return new JObject
            {
                ["wareId"] = i["num_iid"], ["skuId"] = k["sku_id"], ["status"] = (string)k["status"] == "delete" ? "4" : (string)i["approve_status"] == "instock" ? "2" : "1",
                ["categoryId"] = i["cid"] ?? 0, ["outerId"] = k["outer_id"], ["jdPrice"] = k["price"], ["barCode"] = k["barcode"], ["stockNum"] = k["quantity"],
                ["modified"] = Ms(k["modified"] ?? i["modified"] ?? Util.Now()),
                ["saleAttrs"] = new JArray(Taobao.Props(k["properties_name"]).Select(a => SaleAttr(i, a)))
            };
        }

        // A sku's sale attribute: the category's attribute and value ids, and the seller's alias of the value when the item
        // has one (its property_alias "pid:vid:alias").
        static JObject SaleAttr(JObject i, string[] a)
        {
            JObject attr = new JObject { ["attrId"] = Util.L(a[0]), ["attrValues"] = new JArray(a[1]) };
            string alias = ((string)i["property_alias"] ?? "").Split(';').Where(x => x.StartsWith(a[0] + ":" + a[1] + ":")).Select(x => x.Substring(a[0].Length + a[1].Length + 2)).FirstOrDefault();
            if (alias != null) attr["attrValueAlias"] = new JArray(alias);
            return attr;
        }

        static JObject Area(JToken a) { return new JObject { ["areaId"] = a["id"], ["areaName"] = a["name"], ["level"] = (long)Util.N(a["type"]) - 1, ["parentId"] = a["parent_id"], ["status"] = 1 }; }

        // The areas (Taobao's {id, type, name, parent_id}, type 2 province .. 4 district) below a parent, or the provinces.
        static JObject Areas(JObject q)
        {
            JArray all = Store.Platform(P)["areas"] as JArray ?? Store.Platform("TB")["areas"] as JArray ?? Reference.Areas;
            return new JObject { ["baseAreaServiceResponse"] = new JObject { ["data"] = new JArray(all.Where(a => q["parentId"] == null ? (long)Util.N(a["type"]) == 2 : (string)a["parent_id"] == (string)q["parentId"]).Select(Area)) } };
        }

        static JObject Log(JObject q) { ((JArray)(Store.Platform(P)["isv_logs"] ?? (Store.Platform(P)["isv_logs"] = new JArray()))).Add(q); return new JObject(); }

        static JObject Alpha(Func<JObject> f)
        {
            try
            {
                return new JObject { ["resultInfo"] = f() };
            }
            catch (Fail e)
            {
                return new JObject { ["resultInfo"] = new JObject { ["statusCode"] = 1, ["statusMessage"] = e.Message } };
            }
        }

        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["jingdong.seller.vender.info.get"] = (q, s) => new JObject { ["venderInfoResult"] = new JObject { ["vender_id"] = s["id"], ["shop_id"] = s["id"], ["shop_name"] = s["name"], ["col_type"] = 0 } },
            // The shop's addresses in Taobao's names (contact_name, mobile_phone, phone, province, city, country, addr, zip_code, send_def).
            ["jingdong.vender.shipaddress.query"] = (q, s) => new JObject
            {
                ["returnAddressResult"] = new JObject
                {
                    ["ship_address_s"] = new JArray((s["addresses"] ?? new JArray()).Select(a => new JObject
                    {
                        ["contact"] = a["contact_name"], ["phone"] = a["mobile_phone"] ?? a["phone"], ["zip_code"] = a["zip_code"],
                        ["full_address"] = (string)a["province"] + a["city"] + a["country"] + a["addr"], ["default_address_flag"] = (bool?)a["send_def"] == true ? "1" : "0"
                    }))
                }
            },
            ["jingdong.pop.order.getRemarkByModifyTime"] = (q, s) => new JObject
            {
                ["getremarkbymodifytimeResult"] = new JObject
                {
                    ["remarkList"] = new JArray(Trades.Page(Trades.Between(s, "modified", Util.Date((string)q["startTime"]), Util.Date((string)q["endTime"], DateTime.MaxValue))
                        .Where(t => !string.IsNullOrEmpty((string)t["seller_memo"])), (long)Util.N(q["page"] ?? 1), 100)
                        .Select(t => new JObject { ["orderId"] = t["tid"], ["remark"] = t["seller_memo"], ["flag"] = t["seller_flag"], ["modified"] = t["modified"] }))
                }
            },
            ["jingdong.order.venderRemark.update"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["orderId"]), (string)q["remark"], q["flag"] == null ? (long?)null : Util.L((string)q["flag"])); return new JObject(); },
            ["jingdong.order.sop.outstorage"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["orderId"]), (string)q["logisticsId"], (string)q["waybill"]); return new JObject(); },
            ["jingdong.order.sop.waybill.update"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["orderId"]), (string)q["logisticsId"], (string)q["waybill"], true); return new JObject(); },
            // Wares: on sale (8) or off the shelves (2, approve_status "instock").
            ["jingdong.ware.read.searchWare4Valid"] = (q, s) => Page(Items(s).Select(Ware).Where(w => (q["itemNum"] == null || (string)w["itemNum"] == (string)q["itemNum"])
                && (q["wareStatusValue"] == null || ((string)q["wareStatusValue"]).Split(',').Contains((string)w["wareStatus"])) && Modified(q, w["modified"])), q, 20),
            ["jingdong.sku.read.searchSkuList"] = (q, s) => Page(Skus(s).Where(x => q["wareId"] == null || (string)x.Key["num_iid"] == (string)q["wareId"]).Select(x => Sku(x.Key, x.Value))
                .Where(k => (q["skuStatuValue"] == null || ((string)q["skuStatuValue"]).Split(',').Contains((string)k["status"])) && Modified(q, k["modified"])), q, 30),
            // The sale attributes of the category's skus (names and values numbered as the skus' saleAttrs are).
            ["jingdong.category.read.findAttrsByCategoryId"] = (q, s) => new JObject
            {
                ["categoryAttrs"] = new JArray(Skus(s).Where(x => (long)Util.N(x.Key["cid"]) == (long)Util.N(q["cid"])).SelectMany(x => Taobao.Props(x.Value["properties_name"])).GroupBy(a => a[0]).Select(g => new JObject
                {
                    ["categoryAttrId"] = Util.L(g.Key), ["attName"] = g.First()[2],
                    ["attrValueList"] = new JArray(g.GroupBy(a => a[1]).Select(v => new JObject { ["attrValueId"] = Util.L(v.Key), ["attrValueFeatureValue"] = v.First()[3] }))
                }))
            },
            ["jingdong.sku.stock.update"] = (q, s) =>
            {
                KeyValuePair<JObject, JObject> x = Skus(s).FirstOrDefault(k => q["skuId"] != null ? (string)k.Value["sku_id"] == (string)q["skuId"] : (string)k.Value["outer_id"] == (string)q["outerId"]);
                if (x.Value == null) throw new Fail("sku", q["skuId"] != null ? "sku不存在" : "外部id不存在");
                x.Value["quantity"] = Util.L((string)q["quantity"]);
                x.Key["num"] = x.Key["skus"].Sum(k => (long)Util.N(k["quantity"]));
                return new JObject();
            },
            // The app market: this app has no paid subscription (no end date).
            ["jingdong.vas.subscribe.get"] = (q, s) => new JObject { ["ArticleUserSubscribe"] = new JObject() },
            ["jingdong.areas.province.get"] = (q, s) => Areas(q),
            ["jingdong.areas.city.get"] = (q, s) => Areas(q),
            ["jingdong.areas.county.get"] = (q, s) => Areas(q),
            ["jingdong.isv.uploadLoginLog"] = (q, s) => Log(q),
            ["jingdong.isv.uploadOrderInfoLog"] = (q, s) => Log(q),
            ["jingdong.isv.uploadThirdAppTransmitOrderInfoLog"] = (q, s) => Log(q),
            ["jingdong.isv.uploadDBOperationLog"] = (q, s) => Log(q),
            // 无界电子面单 on the shop's waybill accounts (cp_code is the provider code).
            ["jingdong.ldop.alpha.provider.sign.success"] = (q, s) => Alpha(() => new JObject
            {
                ["statusCode"] = 0,
                ["data"] = new JArray(((JArray)s["waybill_accounts"]).Select(a => new JObject
                {
                    ["providerCode"] = a["cp_code"], ["branchCode"] = a["branch_code"], ["branchName"] = a["branch_name"], ["settlementCode"] = a["settle_account"], ["amount"] = a["quantity"]
                }))
            }),
            ["jingdong.ldop.alpha.waybill.receive"] = (q, s) => Alpha(() =>
            {
                JObject c = Util.Parse((string)q["content"]);
                JObject w = Waybills.Issue(s, (string)c["providerCode"], (string)c["platformOrderNo"], (string)c["platformOrderNo"], c["toAddress"], c["fromAddress"]);
                return new JObject { ["statusCode"] = 0, ["data"] = new JObject { ["platformOrderNo"] = c["platformOrderNo"], ["waybillCodeList"] = new JArray(w["waybill_code"]) } };
            }),
            ["jingdong.ldop.alpha.waybill.unbind"] = (q, s) => Alpha(() => { Waybills.Cancel(s, (string)Util.Parse((string)q["content"])["waybillCode"]); return new JObject { ["statusCode"] = 0 }; }),
            // 京东快递 (青龙) 接单: the customer code is the settle_account of the shop's JDKD waybill account, which issues the
            // number; the pre-sorting names the receiver's district's site and the sender's and receiver's provinces'
            // sorting centres. The same order again answers 104 with its number.
            ["jingdong.ldop.waybill.receive"] = (q, s) =>
            {
                Func<int, string, JObject> result = (code, message) => new JObject { ["receiveorderinfo_result"] = new JObject { ["resultCode"] = code, ["resultMessage"] = message } };
                string orderId = (string)q["orderId"], county = (string)q["county"] ?? (string)q["city"] ?? "";
                if (!s["waybill_accounts"].Any(a => (string)a["cp_code"] == "JDKD" && (string)a["settle_account"] == (string)q["customerCode"])) return result(106, "商家编码不存在或未开通：" + q["customerCode"]);
                foreach (string f in new[] { "orderId", "senderName", "senderAddress", "receiveName", "receiveAddress" })
                {
                    if (string.IsNullOrEmpty((string)q[f])) return result(101, f + "不能为空");
                }
                if (string.IsNullOrEmpty((string)q["receiveMobile"]) && string.IsNullOrEmpty((string)q["receiveTel"])) return result(101, "receiveTel和receiveMobile不能同时为空");
                JObject w = ((JObject)s["waybills"]).Properties().Select(p => (JObject)p.Value).FirstOrDefault(x => (string)x["cp_code"] == "JDKD" && (string)x["object_id"] == orderId && (string)x["status"] == "issued");
                int resultCode = w == null ? 100 : 104;
                try
                {
                    w = w ?? Waybills.Issue(s, "JDKD", orderId, (string)q["thrOrderId"] ?? orderId,
                        new JObject { ["name"] = q["receiveName"], ["mobile"] = q["receiveMobile"], ["phone"] = q["receiveTel"], ["address"] = new JObject { ["province"] = q["province"], ["city"] = q["city"], ["district"] = q["county"], ["detail"] = q["receiveAddress"] } },
                        new JObject { ["name"] = q["senderName"], ["mobile"] = q["senderMobile"], ["phone"] = q["senderTel"], ["address"] = new JObject { ["detail"] = q["senderAddress"] } });
                }
                catch (Fail f)
                {
                    return result(105, f.Message);
                }
                string from = ((string)q["senderAddress"]).Split('省', '市')[0] + "分拣中心", to = ((string)q["province"] ?? "").Split('省', '市')[0] + "分拣中心";
                long promise = (long)Util.N(q["promiseTimeType"] ?? 0);
                JObject o = result(resultCode, resultCode == 100 ? "成功" : "订单已存在，请勿重复下单");
                o["receiveorderinfo_result"]["deliveryId"] = w["waybill_code"];
                o["receiveorderinfo_result"]["promiseTimeType"] = promise > 0 ? promise : 1;
                o["receiveorderinfo_result"]["transType"] = 1;
                // Site, sorting-centre, road and trolley codes are derived from md5 hashes of the
                // district and province names. The same names therefore give the same numbers on
                // every call, where JD takes these values from its own delivery network.
                o["receiveorderinfo_result"]["preSortResult"] = new JObject
                {
                    ["siteId"] = Id(county) % 100000, ["siteName"] = county.TrimEnd('区', '县', '市') + "营业部", ["siteType"] = 4, ["road"] = (Id(county) % 90 + 10).ToString(),
                    ["slideNo"] = (Id(to) % 9 + 1).ToString(), ["sourceSortCenterId"] = Id(from) % 100000, ["sourceSortCenterName"] = from, ["sourceCrossCode"] = (Id(from) % 90 + 10).ToString(),
                    ["sourceTabletrolleyCode"] = (Id(from + to) % 900 + 100).ToString(), ["targetSortCenterId"] = Id(to) % 100000, ["targetSortCenterName"] = to,
                    ["targetTabletrolleyCode"] = (Id(to + county) % 900 + 100).ToString(), ["aging"] = from == to ? 1 : 2, ["agingName"] = from == to ? "次日达" : "隔日达",
                    ["isHideName"] = 0, ["isHideContractNumbers"] = 0
                };
                return o;
            },
        };

        // jd/hufu_out.aspx: the HuFu gateway's order calls, and the backend's data-push registration (?method=yundingdatapush,
        // a JSON body {venderId, session}); jd/oauth2/access_token: the sign-in service.
        public static Reply HandleJd(Req r)
        {
            if (r.Path == "/oauth2/access_token")
            {
                // Only app_secret and code are checked, and app_key and grant_type are ignored.
                // The code is taken as a shop's name and can be used again. At JD it is a one-time
                // code from the authorization redirect.
                if (r.Form["app_secret"] != Secret || string.IsNullOrEmpty(r.Form["code"])) return new JObject { ["code"] = 401, ["error_description"] = "app_secret或code无效" };
                JObject t = Store.Token(P, r.Form["code"]);
                return new JObject
                {
                    ["access_token"] = t["access_token"], ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"], ["uid"] = t["shop_id"].ToString(), ["user_nick"] = r.Form["code"]
                };
            }
            string method = r.Form["method"] ?? string.Empty;
            JObject q = Util.Parse(method == "yundingdatapush" ? r.Body : r.Form["param_json"] ?? "{}");
            JObject s = Store.ByToken(P, (string)(q["token"] ?? q["session"]));
            if (s == null) return new JObject { ["code"] = "1001", ["msg"] = "token无效或已过期" };
            try
            {
                switch (method)
                {
                    case "yundingdatapush":
                        s["data_push"] = true;
                        return new JObject { ["code"] = "0000", ["msg"] = "success" };
                    case "jingdong.hufu.order.popOrderSearch":
                        List<JObject> list = Trades.Between(s, "modified", Util.Date((string)q["start_date"]), Util.Date((string)q["end_date"], DateTime.MaxValue), states);
                        long size = (long)Util.N(q["page_size"] ?? 40);
                        return new JObject { ["code"] = "0000", ["num"] = list.Count, ["orderInfoList"] = new JArray(Trades.Page(list, (long)Util.N(q["page"] ?? 1), size).Select(Order)) };
                    case "jingdong.hufu.order.popOrderGet":
                        return new JObject { ["code"] = "0000", ["orderInfo"] = Order(Trades.Get(s, (string)q["order_id"])) };
                    case "jingdong.hufu.order.getSensitiveData":
                        return new JObject
                        {
                            ["code"] = "0000",
                            ["orderSensitiveInfo"] = new JObject
                            {
                                ["orderList"] = new JArray(((string)q["orders_nos"] ?? "").Split(',').Select(id => Trades.Get(s, id)).Select(t => new JObject
                                {
                                    ["orders_no"] = (string)t["tid"], ["pin"] = (string)t["buyer_nick"] ?? "", ["receiver_name"] = t["receiver_name"], ["receiver_mobile"] = t["receiver_mobile"],
                                    ["receiver_telephone"] = t["receiver_phone"], ["receiver_province"] = t["receiver_state"], ["receiver_city"] = t["receiver_city"],
                                    ["receiver_district"] = t["receiver_district"], ["receiver_address"] = (string)t["receiver_state"] + t["receiver_city"] + t["receiver_district"] + t["receiver_address"]
                                }))
                            }
                        };
                    default:
                        return new JObject { ["code"] = "1002", ["msg"] = "方法不存在：" + method };
                }
            }
            catch (Fail f)
            {
                return new JObject { ["code"] = "2000", ["msg"] = f.Message };
            }
        }
    }
}
