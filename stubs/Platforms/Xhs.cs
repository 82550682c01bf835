// Stands in for Xiaohongshu's ark open API (setting XHSApiProxyUrl): one JSON body per call with appId, method,
// timestamp, version, an md5 sign of "method?appId=..&timestamp=..&version=.." + secret, accessToken and the method's
// parameters; answers {"success":true,"data":{...}} or {"success":false,"error_code":..,"error_msg":..}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class Xhs
    {
        /// <summary>
        /// One secret here checks the sign for whatever appId a request carries, where the real
        /// platform signs each app with that app's own secret.
        /// </summary>
        const string P = "HS", Secret = "YOUR_XHS_CLIENT_SECRET";
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly int[] codes = { 1, 4, 6, 7, 9 };
        static readonly string[] refundStates = { "WAIT_SELLER_AGREE", "SELLER_REFUSE_BUYER", "WAIT_BUYER_RETURN_GOODS", "WAIT_SELLER_CONFIRM_GOODS", "CLOSED", "SUCCESS" };
        static readonly int[] refundCodes = { 1, 9, 2, 3, 5, 4 };

        public static Reply Handle(Req r)
        {
            JObject q = Util.Parse(r.Body);
            string method = (string)q["method"] ?? string.Empty;
            if (Util.Md5(method + "?appId=" + q["appId"] + "&timestamp=" + q["timestamp"] + "&version=" + q["version"] + Secret, false) != (string)q["sign"]) return Error("签名错误");
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(method, out m)) return Error("方法不存在：" + method);
            JObject shop = null;
            if (!method.StartsWith("oauth.") && (shop = Store.ByToken(P, (string)q["accessToken"])) == null) return Error("accessToken expired");
            try
            {
                return new JObject { ["success"] = true, ["data"] = m(q, shop) };
            }
            catch (Fail f)
            {
                return Error(f.Message);
            }
        }

        static JObject Error(string msg) { return new JObject { ["success"] = false, ["error_code"] = -1, ["error_msg"] = msg }; }

        static long Ms(JToken s) { return string.IsNullOrEmpty((string)s) ? 0 : Util.Seconds((string)s) * 1000; }

        static JObject Order(JObject t)
        {
            // cancelStatus, orderType, totalRedDiscount and the receiver's country are fixed for
            // every order here, and so is each sku's totalRedDiscount, while the real API reports
            // each order's own values.
            return new JObject
            {
                ["orderId"] = t["tid"], ["sellerRemark"] = t["seller_memo"], ["sellerRemarkFlag"] = t["seller_flag"], ["customerRemark"] = t["buyer_message"],
                ["openAddressId"] = t["oaid"] ?? t["tid"], ["receiverCountryName"] = "中国", ["receiverProvinceName"] = t["receiver_state"], ["receiverCityName"] = t["receiver_city"],
                ["receiverDistrictName"] = t["receiver_district"], ["createdTime"] = Ms(t["created"]), ["updateTime"] = Ms(t["modified"]), ["paidTime"] = Ms(t["pay_time"]),
                ["deliveryTime"] = Ms(t["consign_time"]), ["orderStatus"] = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))], ["cancelStatus"] = 0,
                ["expressCompanyCode"] = t["company_code"], ["expressTrackingNo"] = t["out_sid"], ["orderType"] = 1,
                ["totalShippingFree"] = Util.Fen(t["post_fee"]), ["totalPayAmount"] = Util.Fen(t["payment"]), ["totalRedDiscount"] = 0,
                ["skuList"] = new JArray(((JArray)t["orders"]).Select(o => new JObject
                {
                    ["skuId"] = o["sku_id"] ?? o["oid"], ["erpcode"] = o["outer_sku_id"], ["skuName"] = o["title"], ["skuQuantity"] = o["num"],
                    ["skuSpec"] = string.Join(" ", ((string)o["sku_properties_name"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Substring(x.IndexOf(':') + 1))),
                    ["totalPaidAmount"] = Util.Fen(o["payment"]), ["totalRedDiscount"] = 0, ["skuImage"] = o["pic_path"],
                    ["skuAfterSaleStatus"] = (string)o["refund_status"] == "SUCCESS" ? 3 : (string)o["refund_status"] == "NO_REFUND" ? 0 : 2
                }))
            };
        }

        static JObject Refund(JObject r)
        {
            return new JObject
            {
                ["afterSaleInfo"] = new JObject
                {
                    ["returnsId"] = r["refund_id"], ["orderId"] = r["tid"], ["status"] = refundCodes[Math.Max(0, Array.IndexOf(refundStates, (string)r["status"]))],
                    ["returnType"] = (bool?)r["has_good_return"] == true ? 1 : 2, ["applyTime"] = Ms(r["created"] ?? r["modified"]), ["updatedAt"] = Ms(r["modified"]),
                    ["cargoStatus"] = (bool?)r["has_good_return"] == true ? 2 : 0, ["reasonNameZh"] = r["reason"], ["desc"] = r["desc"], ["expectedRefundAmountYuan"] = r["refund_fee"],
                    ["skus"] = new JArray(new JObject { ["skuId"] = r["sku_id"], ["skuName"] = r["title"] })
                }
            };
        }

        // A waybill's print data as Xiaohongshu gives it to its print component: the label data AES-encrypted (here with the
        // MD5 of the waybill code as key), its MD5 as signature, the standard template.
        static string PrintData(JObject w)
        {
            byte[] data = Encoding.UTF8.GetBytes(JObject.Parse((string)w["print_data"])["data"].ToString(Formatting.None));
            using (MD5 md5 = MD5.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes((string)w["waybill_code"]));
                aes.IV = new byte[16];
                return new JObject
                {
                    ["encryptedData"] = "AES:" + Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)),
                    ["signature"] = "MD:" + Convert.ToBase64String(md5.ComputeHash(data)), ["templateURL"] = Program.Base + "/template/" + w["cp_code"],
                    ["ver"] = "waybill_print_xiaohongshu_secret"
                }.ToString(Formatting.None);
            }
        }

        static JObject Waybill(JObject w) { return new JObject { ["objectId"] = w["object_id"], ["waybillCode"] = w["waybill_code"], ["cpCode"] = w["cp_code"], ["printData"] = PrintData(w) }; }

        static IEnumerable<JObject> Refunds(JObject s) { return ((JObject)s["refunds"]).Properties().Select(p => (JObject)p.Value); }

        static JObject Token(JObject t)
        {
            return new JObject
            {
                ["accessToken"] = t["access_token"], ["accessTokenExpiresAt"] = (Util.Seconds(Util.Now()) + (long)t["expires_in"]) * 1000, ["refreshToken"] = t["refresh_token"],
                ["refreshTokenExpiresAt"] = (Util.Seconds(Util.Now()) + (long)t["refresh_expires_in"]) * 1000, ["sellerId"] = t["shop_id"].ToString(), ["sellerName"] = t["shop_name"]
            };
        }

        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["oauth.getAccessToken"] = (q, s) => Token(Store.Token(P, (string)q["code"] ?? throw new Fail("code", "code无效"))),
            ["oauth.refreshToken"] = (q, s) => Token(Store.Token(P, (string)(Store.ByToken(P, (string)q["refreshToken"], true) ?? throw new Fail("token", "refreshToken expired"))["name"])),
            // Times in seconds; timeType 1 by creation, 2 by update.
            ["product.getDetailSkuList"] = (q, s) =>
            {
                List<JObject> items = ((JObject)s["items"]).Properties().Select(x => (JObject)x.Value).ToList();
                // Each listed entry carries only the item's id and name, while the real method
                // returns each sku's details.
                return new JObject { ["total"] = items.Count, ["data"] = new JArray(Trades.Page(items, (long)Util.N(q["pageNo"] ?? 1), (long)Util.N(q["pageSize"] ?? 20)).Select(i => new JObject { ["id"] = i["num_iid"], ["name"] = i["title"] })) };
            },
            // Items as the product search lists them: buyable (on sale) or not, each keyword found in the title or equal to the
            // item's or a sku's code.
            ["product.searchItemList"] = (q, s) =>
            {
                JToken p = q["searchParam"] ?? new JObject();
                List<string> words = (p["keywords"] ?? new JArray()).Select(x => (string)x).ToList();
                List<JObject> items = ((JObject)s["items"]).Properties().Select(x => (JObject)x.Value).Where(i => ((bool?)p["buyable"] ?? true) == ((string)i["approve_status"] != "instock")
                    && words.All(w => ((string)i["title"] ?? "").Contains(w) || (string)i["outer_id"] == w || (i["skus"] ?? new JArray()).Any(k => (string)k["outer_id"] == w))).ToList();
                return new JObject { ["total"] = items.Count, ["itemDetailV3s"] = new JArray(Trades.Page(items, (long)Util.N(q["pageNo"] ?? 1), (long)Util.N(q["pageSize"] ?? 20)).Select(i => new JObject { ["id"] = i["num_iid"], ["name"] = i["title"] })) };
            },
            // An item and its skus (one without variants when the item has none): price in yuan, stock, erpCode, buyable and
            // the variants {name, value}.
            ["product.getItemInfo"] = (q, s) =>
            {
                JObject i = s["items"][(string)q["itemId"] ?? ""] as JObject ?? throw new Fail("item", "商品不存在：" + q["itemId"]);
                List<JObject> skus = (i["skus"] ?? new JArray()).OfType<JObject>().ToList();
                if (skus.Count == 0) skus.Add(new JObject { ["sku_id"] = i["num_iid"], ["quantity"] = i["num"], ["outer_id"] = i["outer_id"], ["barcode"] = i["barcode"] });
                JObject info = new JObject { ["id"] = i["num_iid"], ["name"] = i["title"], ["articleNo"] = i["outer_id"] };
                if (i["pic_url"] != null) info["images"] = new JArray(i["pic_url"]);
                return new JObject
                {
                    ["itemInfo"] = info,
                    ["skuInfos"] = new JArray(skus.Select(k => new JObject
                    {
                        ["id"] = k["sku_id"], ["price"] = Util.N(k["price"] ?? i["price"]), ["stock"] = k["quantity"], ["erpCode"] = k["outer_id"], ["barcode"] = k["barcode"],
                        ["buyable"] = (string)i["approve_status"] != "instock", ["variants"] = new JArray(Taobao.Props(k["properties_name"]).Select(a => new JObject { ["name"] = a[2], ["value"] = a[3] }))
                    }))
                };
            },
            ["order.getOrderList"] = (q, s) =>
            {
                List<JObject> list = Trades.Between(s, (long)Util.N(q["timeType"]) == 1 ? "created" : "modified", Util.Unix((long)Util.N(q["startTime"])), q["endTime"] == null ? DateTime.MaxValue : Util.Unix((long)Util.N(q["endTime"])));
                return new JObject { ["total"] = list.Count, ["orderList"] = new JArray(Trades.Page(list, (long)Util.N(q["pageNo"] ?? 1), (long)Util.N(q["pageSize"] ?? 50)).Select(t => new JObject { ["orderId"] = t["tid"], ["orderStatus"] = Order(t)["orderStatus"] })) };
            },
            ["order.getOrderDetail"] = (q, s) => Order(Trades.Get(s, (string)q["orderId"])),
            ["order.getOrderReceiverInfo"] = (q, s) => new JObject
            {
                ["receiverInfos"] = new JArray((q["receiverQueries"] ?? new JArray()).Select(x => Trades.Get(s, (string)x["orderId"])).Select(t => new JObject
                {
                    ["orderId"] = t["tid"], ["matched"] = true, ["receiverProvinceName"] = t["receiver_state"], ["receiverCityName"] = t["receiver_city"],
                    ["receiverDistrictName"] = t["receiver_district"], ["receiverName"] = t["receiver_name"], ["receiverPhone"] = t["receiver_mobile"], ["receiverAddress"] = t["receiver_address"]
                }))
            },
            ["order.modifySellerMarkInfo"] = (q, s) => { Trades.Memo(Trades.Get(s, (string)q["orderId"]), ((string)q["sellerMarkNote"])?.Trim(), (long)Util.N(q["sellerMarkPriority"]) - 1); return new JObject(); },
            ["order.orderDeliver"] = (q, s) =>
            {
                JObject t = Trades.Get(s, (string)q["orderId"]);
                List<string> skus = (q["skuIdList"] ?? new JArray()).Select(x => (string)x).ToList();
                Trades.Ship(t, (string)q["expressCompanyCode"], (string)q["expressNo"], false, skus.Count == 0 ? null : t["orders"].Where(o => skus.Contains((string)(o["sku_id"] ?? o["oid"]))).Select(o => (string)o["oid"]));
                return new JObject();
            },
            ["order.modifyOrderExpressInfo"] = (q, s) => { Trades.Ship(Trades.Get(s, (string)q["orderId"]), (string)q["expressCompanyCode"], (string)q["expressNo"], true); return new JObject(); },
            ["data.batchDecrypt"] = (q, s) => new JObject
            {
                ["dataInfoList"] = new JArray((q["baseInfos"] ?? new JArray()).Select(x => new JObject
                {
                    ["dataTag"] = x["dataTag"], ["encryptedData"] = x["encryptedData"], ["decryptedData"] = Trades.Plain(s, ((string)x["dataTag"])?.Split(',')[0], (string)x["encryptedData"])
                }))
            },
            // The masked form of each ciphertext, as the order list shows receivers.
            ["data.batchDesensitise"] = (q, s) => new JObject
            {
                ["desensitiseInfoList"] = new JArray((q["baseInfos"] ?? new JArray()).Select(x => new JObject
                {
                    ["dataTag"] = x["dataTag"], ["encryptedData"] = x["encryptedData"], ["desensitisedData"] = Trades.Mask(Trades.Plain(s, ((string)x["dataTag"])?.Split(',')[0], (string)x["encryptedData"]), null)
                }))
            },
            ["afterSale.listAfterSaleInfos"] = (q, s) =>
            {
                List<JObject> list = Refunds(s).Where(r => q["orderId"] != null ? (string)r["tid"] == (string)q["orderId"]
                    : Util.Date((string)r["modified"]) >= Util.Date((string)q["startTime"]) && Util.Date((string)r["modified"]) <= Util.Date((string)q["endTime"], DateTime.MaxValue)).ToList();
                return new JObject
                {
                    ["totalCount"] = list.Count, ["afterSaleBasicInfos"] = new JArray(Trades.Page(list, (long)Util.N(q["pageNo"] ?? 1), (long)Util.N(q["pageSize"] ?? 50)).Select(r => new JObject { ["returnsId"] = r["refund_id"] }))
                };
            },
            ["afterSale.getAfterSaleInfo"] = (q, s) => Refund(Refunds(s).FirstOrDefault(r => (string)r["refund_id"] == (string)q["returnsId"]) ?? throw new Fail("refund", "售后单不存在")),
            ["express.queryEbillSubscribes"] = (q, s) => new JObject
            {
                ["subscribeList"] = new JArray(((JArray)s["waybill_accounts"]).OfType<JObject>().Where(a => q["cpCode"] == null || (string)a["cp_code"] == (string)q["cpCode"]).Select(a => new JObject
                {
                    ["cpCode"] = a["cp_code"], ["branchCode"] = a["branch_code"], ["branchName"] = a["branch_name"], ["cpType"] = a["cp_type"] ?? 1, ["customerCode"] = a["customer_code"],
                    ["usage"] = new JObject { ["quantity"] = a["quantity"] }, ["senderAddressList"] = new JArray(new JObject { ["address"] = a["address"] ?? new JObject() })
                }))
            },
            ["express.createEbillOrders"] = (q, s) => new JObject
            {
                ["wayBillList"] = new JArray((q["tradeOrderInfoList"] ?? new JArray()).Select(d =>
                    Waybill(Waybills.Issue(s, (string)q["cpCode"], (string)d["objectId"], (string)d["orderInfo"]?["tradeOrderList"]?.FirstOrDefault(), d["recipient"], q["sender"]))))
            },
            ["express.updateEbillOrder"] = (q, s) => new JObject { ["waybill"] = Waybill(Waybills.Update(s, (string)q["waybillCode"], q["recipient"], q["sender"])) },
            ["express.queryEbillOrder"] = (q, s) =>
            {
                JObject w = s["waybills"][(string)q["waybillCode"] ?? string.Empty] as JObject;
                return w == null || (string)w["status"] != "issued" ? null : Waybill(w);
            },
            ["express.cancelEbillOrder"] = (q, s) => { Waybills.Cancel(s, (string)q["waybillCode"]); return new JObject(); },
            // The print templates of a carrier the shop has a waybill account with: the standard one (templateCustomerType 0)
            // of the bill version asked for, or with type "ark" the shop's own designs ("custom_templates": [{cpCode, id,
            // templateName, templateDesc}], templateCustomerType 1).
            ["express.queryEbillTemplates"] = (q, s) =>
            {
                string cp = (string)q["cpCode"];
                bool has = ((JArray)s["waybill_accounts"]).Any(a => (string)a["cp_code"] == cp);
                IEnumerable<JObject> list = (string)q["type"] == "ark"
                    ? (s["custom_templates"] ?? new JArray()).OfType<JObject>().Where(t => has && (string)t["cpCode"] == cp).Select(t => new JObject
                    {
                        ["id"] = t["id"], ["templateName"] = t["templateName"], ["templateDesc"] = t["templateDesc"], ["templateCustomerType"] = 1, ["cpCode"] = cp,
                        ["standardTemplateUrl"] = Program.Base + "/template/" + cp, ["customerTemplateUrl"] = Program.Base + "/template/custom/" + t["id"]
                    })
                    : (has ? new[] { new JObject
                    {
                        ["id"] = 100 + (long)Util.N(q["billVersion"] ?? 1), ["templateName"] = cp + "标准模板", ["templateDesc"] = "", ["templateCustomerType"] = 0, ["cpCode"] = cp,
                        ["billVersion"] = q["billVersion"] ?? 1, ["standardTemplateUrl"] = Program.Base + "/template/" + cp, ["customerTemplateUrl"] = ""
                    } } : new JObject[0]);
                return new JObject { ["templateList"] = new JArray(list) };
            },
        };
    }
}
