// Stands in for the 1688 open gateway (settings AlApiProxyUrl, AsApiProxyUrl: the 1688 app and the ASCP 淘工厂 app):
// form posts to .../openapi/param2/<ver>/<namespace>/<api>/<appKey> with an _aop_signature (HMAC-SHA1 of the url path
// and the sorted key+value pairs), the token exchange at .../openapi/http/1/system.oauth2/getToken/<appKey>;
// answers the method's object, errors {"error_code":..,"error_message":..}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class Alibaba
    {
        static readonly string[] states = { Trades.WaitPay, Trades.WaitSend, Trades.Sent, Trades.Done, Trades.Closed };
        static readonly string[] codes = { "waitbuyerpay", "waitsellersend", "waitbuyerreceive", "success", "cancel" };

        public static Reply Handle(Req r) { return Gateway(r, "AL", "YOUR_AL_APPSECRET", al); }

        public static Reply HandleAscp(Req r) { return Gateway(r, "AS", "YOUR_ALASCP_APPSECRET", ascp); }

        static Reply Gateway(Req r, string p, string secret, Dictionary<string, Func<Req, JObject, JObject>> methods)
        {
            string path = r.Path.Substring(r.Path.IndexOf("/openapi/") + 9);
            string[] parts = path.Split('/');
            if (path.StartsWith("http/1/system.oauth2/getToken")) return Token(r, p, secret);
            string sign;
            using (HMACSHA1 h = new HMACSHA1(Encoding.UTF8.GetBytes(secret)))
            {
                List<string> pairs = Util.Pairs(r.Form).Where(kv => kv.Key != "_aop_signature" && kv.Value != null).Select(kv => kv.Key + kv.Value).ToList();
                pairs.Sort();
                sign = Util.Hex(h.ComputeHash(Encoding.UTF8.GetBytes(path + string.Concat(pairs))), true);
            }
            // The gateway's own refusals come with HTTP 400, as the callers expect them.
            if (sign != r.Form["_aop_signature"]) return new Reply(Error("gw.SignatureInvalid", "签名错误").ToString(), 400);
            string api = parts.Length > 3 ? parts[2] + "/" + parts[3] : string.Empty;
            Func<Req, JObject, JObject> m;
            if (!methods.TryGetValue(api, out m)) return new Reply(Error("gw.APINotFound", "API不存在：" + api).ToString(), 400);
            JObject shop = Store.ByToken(p, r.Form["access_token"]);
            if (shop == null && api != "cn.alibaba.open/app.order.get") return new Reply(Error("401", "Request need user authorized").ToString(), 400);
            try
            {
                return m(r, shop);
            }
            catch (Fail f)
            {
                return Error("500_" + f.Code, f.Message);
            }
        }

        static JObject Error(string code, string msg) { return new JObject { ["error_code"] = code, ["error_message"] = msg }; }

        static string Time(JToken s) { return string.IsNullOrEmpty((string)s) ? null : Util.Date((string)s).ToString("yyyyMMddHHmmss") + "000+0800"; }

        static DateTime Date(string s, DateTime def)
        {
            return string.IsNullOrEmpty(s) ? def : DateTime.ParseExact(s.Substring(0, 14), "yyyyMMddHHmmss", null);
        }

        // An order as the seller views it; the 1688 app has the receiver in nativeLogistics, ASCP in buyerContact.
        static JObject Order(JObject t, bool ascp)
        {
            // 1688 has more order statuses than these five, but this stub reports only these, and
            // it gives "waitbuyerpay" for any trade status it does not know.
            string state = codes[Math.Max(0, Array.IndexOf(states, (string)t["status"]))];
            JObject o = new JObject
            {
                ["baseInfo"] = new JObject
                {
                    ["id"] = t["tid"], ["tradeType"] = "50060", ["createTime"] = Time(t["created"]), ["modifyTime"] = Time(t["modified"]), ["payTime"] = Time(t["pay_time"]),
                    ["allDeliveredTime"] = Time(t["consign_time"]), ["buyerLoginId"] = t["buyer_nick"], ["buyerOpenUid"] = t["buyer_nick"], ["buyerFeedback"] = t["buyer_message"],
                    ["remark"] = t["buyer_message"], ["sellerMemo"] = t["seller_memo"], ["sellerRemarkIcon"] = t["seller_flag"], ["status"] = state,
                    ["shippingFee"] = t["post_fee"], ["totalAmount"] = t["payment"]
                },
                ["productItems"] = new JArray(((JArray)t["orders"]).Select(x => new JObject
                {
                    ["subItemID"] = x["oid"], ["status"] = codes[Math.Max(0, Array.IndexOf(states, (string)x["status"]))], ["refundStatus"] = (string)x["refund_status"] == "NO_REFUND" ? null : ((string)x["refund_status"]).ToLower(),
                    ["productID"] = x["num_iid"], ["specId"] = x["sku_id"], ["skuID"] = x["sku_id"], ["productCargoNumber"] = x["outer_iid"], ["cargoNumber"] = x["outer_sku_id"],
                    ["skuInfos"] = new JArray(((string)x["sku_properties_name"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => new JObject { ["name"] = v.Split(':')[0], ["value"] = v.Substring(v.IndexOf(':') + 1) })),
                    ["name"] = x["title"], ["quantity"] = x["num"], ["price"] = x["price"], ["entryDiscount"] = 0, ["itemAmount"] = x["payment"], ["productImgUrl"] = new JArray(x["pic_path"] ?? ""),
                    ["logisticsStatus"] = (string)x["status"] == Trades.WaitSend ? 1 : 2, ["canSendGoods"] = (string)x["status"] == Trades.WaitSend
                }))
            };
            JObject contact = new JObject
            {
                ["province"] = t["receiver_state"], ["city"] = t["receiver_city"], ["area"] = t["receiver_district"], ["town"] = t["receiver_town"], ["address"] = t["receiver_address"],
                ["zip"] = t["receiver_zip"], ["mobile"] = t["receiver_mobile"], ["caid"] = t["oaid"], ["oaid"] = t["oaid"]
            };
            if (ascp)
            {
                // ASCP gives money in fen, the goods' total without the shipping fee.
                o["baseInfo"]["shippingFee"] = Util.Fen(t["post_fee"]);
                o["baseInfo"]["totalAmount"] = Util.Fen(t["payment"]) - Util.Fen(t["post_fee"]);
                foreach (JObject x in o["productItems"].Cast<JObject>())
                {
                    x["itemAmount"] = Util.Fen(x["itemAmount"]);
                    x["price"] = Util.Fen(x["price"]);
                }
                contact["name"] = t["receiver_name"];
                contact["phone"] = t["receiver_phone"];
                ((JObject)o["baseInfo"])["buyerContact"] = contact;
            }
            else
            {
                contact["contactPerson"] = t["receiver_name"];
                contact["telephone"] = t["receiver_phone"];
                contact["logisticsItems"] = t["out_sid"] == null ? new JArray() : new JArray(new JObject
                {
                    ["subItemIds"] = string.Join(",", t["orders"].Select(x => (string)x["oid"])), ["logisticsBillNo"] = t["out_sid"], ["logisticsCompanyId"] = t["company_code"], ["logisticsCompanyName"] = t["company_code"]
                });
                o["nativeLogistics"] = contact;
            }
            return o;
        }

        static JObject List(Req r, JObject s, bool ascp)
        {
            string field = r.Form["createStartTime"] != null ? "created" : "modified";
            string from = r.Form["modifyStartTime"] ?? r.Form["createStartTime"], to = r.Form["modifyEndTime"] ?? r.Form["createEndTime"];
            List<JObject> list = Trades.Between(s, field, Date(from, DateTime.MinValue), Date(to, DateTime.MaxValue));
            return new JObject { ["totalRecord"] = list.Count, ["result"] = new JArray(Trades.Page(list, Util.L(r.Form["page"], 1), Util.L(r.Form["pageSize"], 20)).Select(t => Order(t, ascp))) };
        }

        static JObject Ship(Req r, JObject s, string tid, string entries, string cp, string mailNo)
        {
            JObject t = Trades.Get(s, tid);
            List<string> oids = Util.Arr(entries).Select(e => (string)e["sourceEntryId"]).Where(x => x != tid).ToList();
            Trades.Ship(t, cp, mailNo, false, oids);
            return new JObject { ["success"] = true, ["result"] = new JObject { ["orderId"] = tid } };
        }

        static IEnumerable<JObject> Items(JObject s) { return ((JObject)s["items"]).Properties().Select(x => (JObject)x.Value); }

        // An offer as 1688 shows it: its attributes (its own, from the item's props_name, then its SKUs' sale values:
        // attributeID, attributeName, value), saleInfo (amountOnSale, retailPrice) and skuInfos, each with its attributes
        // (attributeID, attributeName, attributeValue).
        static JObject Product(JObject i)
        {
            IEnumerable<JObject> skus = (i["skus"] ?? new JArray()).OfType<JObject>();
            return new JObject
            {
                ["productID"] = i["num_iid"], ["subject"] = i["title"], ["modifyTime"] = Time(i["modified"] ?? Util.Now()), ["status"] = Status(i), ["productCargoNumber"] = i["outer_id"],
                ["image"] = new JObject { ["images"] = i["pic_url"] == null ? new JArray() : new JArray(i["pic_url"]) },
                ["attributes"] = new JArray(Taobao.Props(i["props_name"]).Concat(skus.SelectMany(k => Taobao.Props(k["properties_name"]))).GroupBy(p => p[0] + ":" + p[1])
                    .Select(g => new JObject { ["attributeID"] = Util.L(g.First()[0]), ["attributeName"] = g.First()[2], ["value"] = g.First()[3] })),
                ["saleInfo"] = new JObject { ["amountOnSale"] = i["num"], ["retailPrice"] = i["price"] },
                ["skuInfos"] = new JArray(skus.Select(k => new JObject
                {
                    ["skuId"] = k["sku_id"], ["specId"] = k["sku_id"], ["cargoNumber"] = k["outer_id"], ["amountOnSale"] = k["quantity"], ["price"] = k["price"],
                    ["attributes"] = new JArray(Taobao.Props(k["properties_name"]).Select(p => new JObject { ["attributeID"] = Util.L(p[0]), ["attributeName"] = p[2], ["attributeValue"] = p[3] }))
                }))
            };
        }

        /// <summary>
        /// This stub only ever gives an offer the status "published" or "member expired", while
        /// 1688 has further offer statuses.
        /// </summary>
        static string Status(JObject i) { return (string)i["approve_status"] == "instock" ? "member expired" : "published"; }

        static readonly Dictionary<string, Func<Req, JObject, JObject>> al = new Dictionary<string, Func<Req, JObject, JObject>>
        {
            // Subscriptions: no paid order.
            ["cn.alibaba.open/app.order.get"] = (r, s) => new JObject { ["returnValue"] = new JArray() },
            ["com.alibaba.trade/alibaba.trade.addresscode.get"] = (r, s) => new JObject { ["result"] = new JObject { ["code"] = r.Form["areaCode"] } },
            ["com.alibaba.trade/alibaba.trade.ec.getOrderList.sellerView"] = (r, s) => List(r, s, false),
            ["com.alibaba.trade/alibaba.trade.ec.getOrder.sellerView"] = (r, s) => new JObject { ["result"] = Order(Trades.Get(s, r.Form["orderId"]), false) },
            ["com.alibaba.trade/alibaba.trade.get.sellerView"] = (r, s) => new JObject { ["result"] = Order(Trades.Get(s, r.Form["orderId"]), false) },
            ["com.alibaba.trade/alibaba.order.memoAdd"] = (r, s) =>
            {
                Trades.Memo(Trades.Get(s, r.Form["orderId"]), r.Form["memo"], r.Form["remarkIcon"] == null ? (long?)null : Util.L(r.Form["remarkIcon"]));
                return new JObject { ["success"] = true };
            },
            ["com.alibaba.logistics/alibaba.logistics.OpDeliverySendOrder.offline"] = (r, s) =>
            {
                JArray send = Util.Arr(r.Form["sendGoods"]);
                JObject ext = Util.Parse(r.Form["extBody"] ?? "{}");
                return Ship(r, s, (string)send[0]["sourceId"], send[0]["sendGoodEntries"]?.ToString(), (string)ext["cpCode"], (string)ext["mailNo"]);
            },
            ["com.alibaba.logistics/alibaba.trade.logisticsRecevier.decrypt"] = (r, s) =>
            {
                JObject t = Trades.Get(s, r.Form["orderId"]);
                return new JObject { ["success"] = true, ["result"] = new JObject { ["toFullName"] = t["receiver_name"], ["toMobile"] = t["receiver_mobile"], ["toPhone"] = t["receiver_phone"], ["toAddress"] = t["receiver_address"] } };
            },
            ["com.alibaba.trade/alibaba.trade.refund.queryOrderRefundList"] = (r, s) =>
            {
                List<JObject> list = ((JObject)s["refunds"]).Properties().Select(x => (JObject)x.Value).Where(x => r.Form["orderId"] == null || (string)x["tid"] == r.Form["orderId"]).ToList();
                return new JObject
                {
                    ["result"] = new JObject
                    {
                        ["totalCount"] = list.Count,
                        ["opOrderRefundModels"] = new JArray(Trades.Page(list, Util.L(r.Form["pageNo"], 1), Util.L(r.Form["pageSize"], 50)).Select(x => new JObject
                        {
                            ["refundId"] = x["refund_id"], ["orderId"] = x["tid"], ["orderEntryIdList"] = new JArray(x["oid"]), ["status"] = ((string)x["status"]).ToLower(),
                            ["applyPayment"] = Util.Fen(x["refund_fee"]), ["applyReason"] = x["reason"], ["gmtApply"] = Time(x["created"] ?? x["modified"]), ["gmtModified"] = Time(x["modified"]),
                            ["goodsReceived"] = x["good_status"] != null && (string)x["good_status"] != "BUYER_NOT_RECEIVED", ["onlyRefund"] = (bool?)x["has_good_return"] != true
                        }))
                    }
                };
            },
            ["com.alibaba.product/alibaba.product.list.get"] = (r, s) =>
            {
                List<JObject> list = Items(s).Where(i => r.Form["statusList"] == null || r.Form["statusList"].Contains("'" + Status(i) + "'")).ToList();
                return new JObject { ["result"] = new JObject { ["pageResult"] = new JObject { ["totalRecords"] = list.Count, ["resultList"] = new JArray(Trades.Page(list, Util.L(r.Form["pageNo"], 1), Util.L(r.Form["pageSize"], 20)).Select(Product)) } } };
            },
            ["com.alibaba.product/alibaba.product.get"] = (r, s) => new JObject
            {
                ["productInfo"] = Product(s["items"][r.Form["productID"] ?? ""] as JObject ?? throw new Fail("product", "商品不存在"))
            },
            ["com.alibaba.product/alibaba.product.modifyStock"] = (r, s) =>
            {
                JObject i = s["items"][r.Form["productID"] ?? ""] as JObject ?? throw new Fail("product", "商品不存在");
                foreach (JObject m in Util.Arr(r.Form["modifyStockParam"]).OfType<JObject>())
                {
                    JObject k = (i["skus"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x => (string)x["sku_id"] == (string)m["skuId"] || (string)x["sku_id"] == (string)m["specId"]);
                    long n = (long)Util.N(m["amountOnSale"] ?? m["quantity"]);
                    if (k != null) k["quantity"] = n; else i["num"] = n;
                }
                if (i["skus"] is JArray ks && ks.Count > 0) i["num"] = ks.Sum(x => (long)Util.N(x["quantity"]));
                return new JObject { ["success"] = true };
            },
            // The shop's waybill accounts by carrier (waybillSubscriptionQueryDTO {cpCode}, all carriers without one), each
            // branch with its numbers, customer code, services and sending addresses.
            ["com.alibaba.logistics/waybill.subscription.query"] = (r, s) =>
            {
                string cp = (string)Util.Parse(r.Form["waybillSubscriptionQueryDTO"] ?? "{}")["cpCode"];
                return new JObject
                {
                    ["result"] = new JObject
                    {
                        ["success"] = true,
                        ["module"] = new JObject
                        {
                            ["waybillApplySubscription"] = new JArray(((JArray)s["waybill_accounts"]).OfType<JObject>().Where(a => string.IsNullOrEmpty(cp) || (string)a["cp_code"] == cp)
                                .GroupBy(a => (string)a["cp_code"]).Select(g => new JObject
                                {
                                    ["cpCode"] = g.Key, ["cpType"] = g.First()["cp_type"] ?? 2,
                                    ["branchAccountCols"] = new JArray(g.Select(a => new JObject
                                    {
                                        ["branchCode"] = a["branch_code"], ["branchName"] = a["branch_name"], ["brandCode"] = a["brand_code"], ["quantity"] = a["quantity"],
                                        ["allocatedQuantity"] = a["allocated_quantity"], ["cancelQuantity"] = a["cancel_quantity"], ["printQuantity"] = a["print_quantity"],
                                        ["customerCodeList"] = a["customer_code"] == null ? new JArray() : new JArray(a["customer_code"]), ["serviceInfoDTOList"] = a["services"] ?? new JArray(),
                                        ["shippAddressCols"] = new JArray(new JObject
                                        {
                                            ["provinceName"] = a["address"]?["province"], ["cityName"] = a["address"]?["city"], ["areaName"] = a["address"]?["district"],
                                            ["townName"] = a["address"]?["town"], ["addressDetail"] = a["address"]?["detail"]
                                        })
                                    }))
                                }))
                        }
                    }
                };
            },
            // The standard print templates (standardWaybillType 1, the one-part 76x130 label) of the carriers the shop has a
            // waybill account with.
            ["com.alibaba.logistics/waybill.templates.getAll"] = (r, s) => new JObject
            {
                ["templateResult"] = new JArray(((JArray)s["waybill_accounts"]).Select(a => (string)a["cp_code"]).Distinct().Select((cp, i) => new JObject
                {
                    ["cpCode"] = cp,
                    ["standardTemplateDOs"] = new JArray(new JObject
                    {
                        ["standardTemplateId"] = 2000 + i, ["standardTemplateName"] = cp + "标准模板", ["standardTemplateUrl"] = Program.Base + "/template/" + cp,
                        ["standardWaybillType"] = 1, ["brandCode"] = cp
                    })
                }))
            },
            ["com.alibaba.logistics/waybill.cloudPrint.applyNew"] = (r, s) =>
            {
                JObject q = Util.Parse(r.Form["waybillCloudPrintApplyNewRequest"] ?? "{}");
                return new JObject
                {
                    ["result"] = new JObject
                    {
                        ["result"] = new JArray((q["tradeOrderInfoDTOs"] ?? new JArray()).Select(d =>
                        {
                            JObject w = Waybills.Issue(s, (string)q["cpCode"], (string)d["objectId"], (string)d["orderInfo"]?["tradeOrderList"]?.FirstOrDefault(), d["recipient"], q["sender"]);
                            return new JObject { ["objectId"] = w["object_id"], ["waybillCode"] = w["waybill_code"], ["printData"] = w["print_data"] };
                        }))
                    }
                };
            },
            ["com.alibaba.logistics/waybill.cloudPrint.cancel"] = (r, s) => { Waybills.Cancel(s, (string)Util.Parse(r.Form["waybillApplyCancelRequest"] ?? "{}")["waybillCode"]); return new JObject { ["success"] = true }; },
        };

        static readonly Dictionary<string, Func<Req, JObject, JObject>> ascp = new Dictionary<string, Func<Req, JObject, JObject>>
        {
            ["com.alibaba.product/alibaba.ascp.product.getList"] = (r, s) => new JObject { ["result"] = new JObject { ["totalNum"] = Items(s).Count(), ["data"] = new JArray(Trades.Page(Items(s), Util.L(r.Form["pageIndex"], 1), Util.L(r.Form["pageSize"], 20)).Select(Product)) } },
            ["com.alibaba.trade/alibaba.ascp.trade.sellerView.getList"] = (r, s) => List(r, s, true),
            ["com.alibaba.trade/alibaba.ascp.trade.sellerView.get"] = (r, s) => new JObject { ["result"] = Order(Trades.Get(s, r.Form["orderId"]), true) },
            ["com.alibaba.trade/alibaba.ascp.delivery.offline"] = (r, s) => Ship(r, s, r.Form["sourceId"], r.Form["sendGoodEntries"], r.Form["cpCode"], r.Form["mailNo"]),
            ["com.alibaba.trade/alibaba.ascp.trade.sellerView.decyrptRecevier"] = (r, s) =>
            {
                JObject t = Trades.Get(s, r.Form["orderId"]);
                return new JObject
                {
                    ["result"] = new JObject
                    {
                        ["ascpTradeContact"] = new JObject
                        {
                            ["name"] = t["receiver_name"], ["mobile"] = t["receiver_mobile"], ["phone"] = t["receiver_phone"], ["address"] = t["receiver_address"], ["town"] = t["receiver_town"], ["zip"] = t["receiver_zip"]
                        }
                    }
                };
            },
        };

        // The sign-in service: grant_type authorization_code (the code is the member's login id) or refresh_token.
        static Reply Token(Req r, string p, string secret)
        {
            if (r.Form["client_secret"] != secret) return new JObject { ["error"] = "invalid_client", ["error_description"] = "client_secret错误" };
            string name = r.Form["grant_type"] == "refresh_token" ? (string)Store.ByToken(p, r.Form["refresh_token"], true)?["name"] : r.Form["code"];
            if (string.IsNullOrEmpty(name)) return new JObject { ["error"] = "invalid_grant", ["error_description"] = "code或refresh_token无效" };
            JObject t = Store.Token(p, name);
            return new JObject
            {
                ["access_token"] = t["access_token"], ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"], ["refresh_token_timeout"] = Util.Date(Util.Now()).AddDays(30).ToString("yyyyMMddHHmmss") + "000+0800",
                ["re_expires_in"] = t["refresh_expires_in"], ["resource_owner"] = name, ["memberId"] = name, ["aliId"] = t["shop_id"].ToString()
            };
        }
    }
}
