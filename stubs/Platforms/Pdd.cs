// Stands in for Pinduoduo's open API router (setting PddApiProxyUrl: the parameters as a Base64 JSON body, md5 sign
// with the client secret, answers {"<name>_response":{...}} or {"error_response":{...}}) and its RDS order feed
// (setting PddRdsTradeUrl: SellerId and SessionKey DES-encrypted, modified window, pages).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platforms
{
    public static class Pdd
    {
        const string P = "PD";

        public static Reply Handle(Req r)
        {
            if (r.Path.StartsWith("/rds")) return Rds(r);
            JObject q;
            try
            {
                q = Util.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r.Body.Trim())));
            }
            catch (FormatException)
            {
                q = new JObject(r.Form.AllKeys.Where(k => k != null).Select(k => new JProperty(k, r.Form[k])));
            }
            string secret = Apps.Secret((string)q["client_id"], "YOUR_CLIENT_SECRET");
            // "extend" is added after signing (calls through the shared-branch proxy).
            if (Util.Md5(secret + Util.Joined(Util.Pairs(q), Comparer<string>.Default, "sign", "extend") + secret) != (string)q["sign"]) return Error("10016", "签名错误");
            string type = (string)q["type"] ?? string.Empty;
            Func<JObject, JObject, JObject> m;
            if (!methods.TryGetValue(type, out m)) return Error("10000", "type不存在：" + type);
            JObject shop = null;
            if (q["access_token"] != null && (shop = Store.ByToken(P, (string)q["access_token"])) == null) return Error("10019", "access_token已过期");
            try
            {
                return m(q, shop);
            }
            catch (Fail f)
            {
                return Error("50000", "业务错误", f.Message);
            }
        }

        static JObject Error(string code, string msg, string sub = null)
        {
            JObject e = new JObject { ["error_code"] = int.Parse(code), ["error_msg"] = msg };
            if (sub != null) e["sub_msg"] = sub;
            return new JObject { ["error_response"] = e };
        }

        static JObject Ok(string name, JObject body) { return new JObject { [name] = body }; }

        // An order as PDD shows it (order_info / order_sn_list entries).
        static JObject Order(JObject t)
        {
            string state = (string)t["status"];
            JArray orders = (JArray)t["orders"];
            string refund = orders.Any(o => (string)o["refund_status"] == "SUCCESS") ? "4" : orders.Any(o => (string)o["refund_status"] != "NO_REFUND") ? "2" : "1";
            return new JObject
            {
                ["order_sn"] = t["tid"], ["remark"] = t["seller_memo"], ["remark_tag"] = t["seller_flag"], ["buyer_memo"] = t["buyer_message"], ["country"] = "中国",
                ["province"] = t["receiver_state"], ["city"] = t["receiver_city"], ["town"] = t["receiver_district"], ["street"] = t["receiver_town"],
                ["receiver_address"] = t["receiver_address"], ["receiver_name"] = t["receiver_name"], ["receiver_phone"] = t["receiver_mobile"],
                ["receiver_name_mask"] = Trades.Mask((string)t["receiver_name"], "name"), ["receiver_phone_mask"] = Trades.Mask((string)t["receiver_mobile"], "phone"),
                ["receiver_address_mask"] = Trades.Mask((string)t["receiver_address"], "address"), ["open_address_id"] = t["oaid"],
                ["postage"] = t["post_fee"], ["goods_amount"] = t["total_fee"], ["discount_amount"] = t["discount_fee"], ["pay_amount"] = t["payment"],
                ["created_time"] = t["created"], ["updated_at"] = t["modified"], ["confirm_time"] = t["pay_time"], ["shipping_time"] = t["consign_time"],
                ["logistics_id"] = t["company_code"], ["tracking_number"] = t["out_sid"],
                ["order_status"] = state == Trades.Sent ? "2" : state == Trades.Done ? "3" : "1", ["refund_status"] = state == Trades.Closed ? "4" : refund,
                ["item_list"] = new JArray(orders.Select(o => new JObject
                {
                    ["goods_id"] = o["num_iid"], ["sku_id"] = o["sku_id"], ["outer_goods_id"] = o["outer_iid"], ["outer_id"] = o["outer_sku_id"],
                    ["goods_spec"] = string.Join(",", ((string)o["sku_properties_name"] ?? "").Split(';').Select(x => x.Substring(x.IndexOf(':') + 1))),
                    ["goods_name"] = o["title"], ["goods_price"] = o["price"], ["goods_count"] = o["num"], ["goods_img"] = o["pic_path"]
                }))
            };
        }

        // RDS feed: the shop's paid orders modified in [TradeModifiedStart, TradeModifiedEnd], a page at a time.
        static Reply Rds(Req r)
        {
            NameValueCollection f = r.Form;
            if (Util.Md5("YOUR_CLIENT_SECRET" + Util.Joined(Util.Pairs(f), Comparer<string>.Default, "sign") + "YOUR_CLIENT_SECRET") != f["sign"]) return Error("10016", "签名错误");
            JObject shop = Store.ByToken(P, Util.Des(f["SessionKey"] ?? "", false));
            if (shop == null || (string)shop["id"] != Util.Des(f["SellerId"] ?? "", false)) return Error("10019", "access_token已过期");
            List<JObject> list = Trades.Between(shop, "modified", Util.Date(f["TradeModifiedStart"]), Util.Date(f["TradeModifiedEnd"], DateTime.MaxValue))
                .Where(t => (string)t["status"] != Trades.WaitPay).ToList();
            return new JObject { ["total_count"] = list.Count, ["order_sn_list"] = new JArray(Trades.Page(list, Util.L(f["Page"], 1), Util.L(f["PageSize"], 100)).Select(Order)) };
        }

        static JObject Item(JObject shop, string id)
        {
            return shop["items"][id ?? ""] as JObject ?? throw new Fail("item-not-exist", "商品不存在：" + id);
        }

        static JObject Refund(JObject r, bool fen)
        {
            string[] states = { "WAIT_SELLER_AGREE", "WAIT_BUYER_RETURN_GOODS", "WAIT_SELLER_CONFIRM_GOODS", "SELLER_REFUSE_BUYER", "CLOSED", "SUCCESS" };
            int[] codes = { 2, 7, 14, 6, 9, 10 };
            int i = Array.IndexOf(states, (string)r["status"]);
            Func<JToken, JToken> money = v => fen ? (JToken)Util.Fen(v) : v;
            return new JObject
            {
                ["id"] = r["refund_id"], ["order_sn"] = r["tid"], ["after_sales_status"] = i < 0 ? 0 : codes[i], ["after_sales_type"] = (bool?)r["has_good_return"] == true ? 3 : 1,
                ["shipping_status"] = r["good_status"] == null || (string)r["good_status"] == "BUYER_NOT_RECEIVED" ? 0 : 1, ["goods_id"] = r["num_iid"], ["goods_name"] = r["title"],
                ["goods_price"] = money(r["price"]), ["goods_number"] = r["num"], ["outer_goods_id"] = r["outer_id"], ["refund_amount"] = money(r["refund_fee"]),
                ["after_sale_reason"] = r["reason"], ["remark"] = r["desc"], ["updated_time"] = r["modified"], ["created_time"] = r["created"]
            };
        }

        static JObject Decrypt(JObject q, JObject shop, string name, bool mask)
        {
            return Ok(name, new JObject
            {
                ["data_decrypt_list"] = new JArray(Util.Arr((string)q["data_list"]).Select(d =>
                {
                    string plain = Trades.Plain(shop, (string)d["data_tag"], (string)d["encrypted_data"]);
                    return new JObject { ["data_tag"] = d["data_tag"], ["encrypted_data"] = d["encrypted_data"], ["decrypted_data"] = mask ? Trades.Mask(plain, null) : plain };
                }))
            });
        }

        // A waybill drawn with need_encrypt (for a print component from 1.2.31) has its print data sealed, as PDD gives it.
        static JToken PrintData(JObject w)
        {
            if ((bool?)w["need_encrypt"] != true) return w["print_data"];
            string[] seal = Waybills.Seal(w);
            return new JObject { ["encryptedData"] = seal[0], ["signature"] = seal[1], ["templateUrl"] = Program.Base + "/template/" + w["cp_code"], ["ver"] = "3" }.ToString(Newtonsoft.Json.Formatting.None);
        }

        static JObject Waybill(JObject w) { return new JObject { ["object_id"] = w["object_id"], ["waybill_code"] = w["waybill_code"], ["print_data"] = PrintData(w) }; }

        static JObject Issue(JObject shop, JObject w, JToken d)
        {
            JObject issued = Waybills.Issue(shop, (string)w["wp_code"], (string)d["object_id"], (string)d["order_info"]?["trade_order_list"]?.FirstOrDefault(), d["recipient"], w["sender"]);
            issued["need_encrypt"] = w["need_encrypt"];
            return issued;
        }

        static JObject Shop(JObject s) { return s ?? throw new Fail("access_token", "缺少access_token"); }

        static readonly Dictionary<string, Func<JObject, JObject, JObject>> methods = new Dictionary<string, Func<JObject, JObject, JObject>>
        {
            ["pdd.pop.auth.token.create"] = (q, s) =>
            {
                // Any non-empty code is accepted here and read as the shop's name, and it can be
                // used any number of times, unlike Pinduoduo, where the code is a one-time value
                // issued at authorization that fails once it is used or has expired.
                string name = (string)q["code"];
                if (string.IsNullOrEmpty(name)) throw new Fail("code", "code无效");
                return Ok("pop_auth_token_create_response", Token(Store.Token(P, name)));
            },
            ["pdd.pop.auth.token.refresh"] = (q, s) =>
            {
                JObject shop = Store.ByToken(P, (string)q["refresh_token"], true) ?? throw new Fail("refresh_token", "refresh_token已过期");
                return Ok("pop_auth_token_refresh_response", Token(Store.Token(P, (string)shop["name"])));
            },
            ["pdd.mall.info.get"] = (q, s) => Ok("mall_info_get_response", new JObject
            {
                ["mall_id"] = Shop(s)["id"], ["mall_name"] = s["name"], ["logo"] = s["logo"] ?? "", ["mall_desc"] = s["desc"] ?? "", ["merchant_type"] = 1
            }),
            // Subscriptions: none paid (no end time, no order).
            ["pdd.servicemarket.contract.search"] = (q, s) => Ok("servicemarket_contract_search_response", new JObject()),
            ["pdd.vas.order.sync.noauth"] = (q, s) => Ok("vas_order_sync_response", new JObject()),
            ["pdd.vas.order.search"] = (q, s) => Ok("vas_order_sync_response", new JObject()),
            ["pdd.cloud.isv.page.code"] = (q, s) => new JObject { ["response"] = new JObject { ["pageCode"] = Util.Md5((string)q["mallIdList"] + q["userId"], false) } },
            ["pdd.ddy.pdp.users.get"] = (q, s) => Ok("ddy_pdp_users_get_response", new JObject
            {
                ["users"] = new JArray(Store.Shops(P).Where(x => (string)x["id"] == (string)q["owner_id"] && (bool?)x["rds_push"] == true).Select(x => new JObject { ["owner_id"] = x["id"], ["status"] = 1 }))
            }),
            ["pdd.ddy.pdp.user.add"] = (q, s) => { Shop(s)["rds_push"] = true; return Ok("ddy_pdp_user_add_response", new JObject { ["is_success"] = true }); },
            ["pdd.ddy.pdp.user.delete"] = (q, s) =>
            {
                JObject shop = Store.ById(P, (string)q["owner_id"]);
                if (shop != null) shop["rds_push"] = false;
                return Ok("ddy_pdp_users_delete_response", new JObject { ["is_success"] = shop != null });
            },
            ["pdd.order.information.get"] = (q, s) => Ok("order_info_get_response", new JObject { ["order_info"] = Order(Trades.Get(Shop(s), (string)q["order_sn"])) }),
            ["pdd.order.status.get"] = (q, s) => Ok("order_status_get_response", new JObject
            {
                ["order_status_list"] = new JArray(((string)q["order_sns"]).Split(',').Select(sn => Order(Trades.Get(Shop(s), sn)))
                    .Select(o => new JObject { ["orderSn"] = o["order_sn"], ["order_status"] = o["order_status"], ["refund_status"] = o["refund_status"] }))
            }),
            ["pdd.order.search.order"] = (q, s) => Ok("search_order_response", new JObject
            {
                ["order_sn_list"] = new JArray(Trades.Between(Shop(s), "created", Util.Date((string)q["start_created_at"]), Util.Date((string)q["end_created_at"], DateTime.MaxValue))
                    .Where(t => (q["receiver_phone"] == null || (string)t["receiver_mobile"] == (string)q["receiver_phone"]) && (q["receiver_name"] == null || (string)t["receiver_name"] == (string)q["receiver_name"]))
                    .Select(t => (string)t["tid"]))
            }),
            ["pdd.order.merge.ship.order.group"] = (q, s) => Ok("merge_ship_order_group_response", new JObject
            {
                ["order_group_list"] = new JArray(Util.Arr((string)q["order_list"]).Select(o => Trades.Get(Shop(s), (string)o["order_sn"]))
                    .GroupBy(t => (string)t["receiver_name"] + "|" + t["receiver_mobile"] + "|" + t["receiver_address"]).Select(g => new JObject { ["order_sn_list"] = new JArray(g.Select(t => t["tid"])) }))
            }),
            ["pdd.logistics.online.send"] = (q, s) =>
            {
                // redelivery_type 1 ships (after the pre-check), 2 changes the waybill of a shipped order.
                Trades.Ship(Trades.Get(Shop(s), (string)q["order_sn"]), (string)q["logistics_id"], (string)q["tracking_number"], (string)q["redelivery_type"] == "2");
                return Ok("logistics_online_send_response", new JObject { ["is_success"] = true });
            },
            // A waybill number may be used once: allowed unless another order carries it.
            ["pdd.open.logistics.pre.check"] = (q, s) => Ok("logistics_pre_check_response", new JObject
            {
                ["allowed"] = !Trades.All(Shop(s)).Any(t => (string)t["out_sid"] == (string)q["tracking_number"] && (string)t["tid"] != (string)q["order_sn"])
            }),
            ["pdd.order.upload.extra.logistics"] = (q, s) => Extra(q, s),
            ["pdd.order.upload.relation.logistics"] = (q, s) => Extra(q, s),
            ["pdd.logistics.ordertrace.get"] = (q, s) => new JObject
            {
                ["logistics_ordertrace_get_resposne"] = new JObject
                {
                    ["trace_list"] = new JArray(Store.Shops(P).SelectMany(Trades.All).Where(t => (string)t["out_sid"] == (string)q["mail_no"])
                        .Select(t => new JObject { ["status_time"] = t["consign_time"], ["desc"] = "卖家已发货" }))
                }
            },
            ["pdd.order.note.update"] = (q, s) =>
            {
                Trades.Memo(Trades.Get(Shop(s), (string)q["order_sn"]), (string)q["note"], q["tag"] == null ? (long?)null : Util.L((string)q["tag"]));
                return new JObject { ["response"] = new JObject { ["success"] = true } };
            },
            ["pdd.order.update.address"] = (q, s) =>
            {
                Trades.Address(Trades.Get(Shop(s), (string)q["order_sn"]), (string)q["receiver_name"], (string)q["receiver_phone"], null, (string)q["province"], (string)q["city"], (string)q["town"], null, (string)q["address"]);
                return new JObject { ["response"] = new JObject { ["success"] = true } };
            },
            ["pdd.logistics.address.get"] = (q, s) => Ok("logistics_address_get_response", new JObject { ["logistics_address_list"] = Store.Platform(P)["addresses"] ?? new JArray() }),
            ["pdd.logistics.available.company.recommend"] = (q, s) => new JObject
            {
                ["response"] = new JObject { ["result"] = new JArray(new JObject { ["company_id"] = Store.Platform(P)["companies"] ?? new JArray() }) }
            },
            // Goods as PDD lists them: every goods has its SKUs (one without specs when the item has none), each SKU's spec its
            // values comma-joined, is_more_sku 1 when it has several.
            ["pdd.goods.list.get"] = (q, s) =>
            {
                List<JObject> items = ((JObject)Shop(s)["items"]).Properties().Select(p => (JObject)p.Value)
                    .Where(i => (q["outer_goods_id"] == null || (string)i["outer_id"] == (string)q["outer_goods_id"])
                        && (q["is_onsale"] == null || (string)q["is_onsale"] == ((string)i["approve_status"] == "instock" ? "0" : "1"))
                        && (q["outer_id"] == null || (i["skus"] ?? new JArray()).Any(k => (string)k["outer_id"] == (string)q["outer_id"]))).ToList();
                return Ok("goods_list_get_response", new JObject
                {
                    ["total_count"] = items.Count,
                    ["goods_list"] = new JArray(Trades.Page(items, Util.L((string)q["page"], 1), Util.L((string)q["page_size"], 100)).Select(i =>
                    {
                        List<JObject> skus = (i["skus"] ?? new JArray()).OfType<JObject>().ToList();
                        if (skus.Count == 0) skus.Add(new JObject { ["sku_id"] = i["num_iid"], ["quantity"] = i["num"], ["outer_id"] = i["outer_id"] });
                        return new JObject
                        {
                            ["goods_id"] = i["num_iid"], ["goods_name"] = i["title"], ["thumb_url"] = i["pic_url"], ["goods_quantity"] = i["num"],
                            ["is_onsale"] = (string)i["approve_status"] == "instock" ? 0 : 1, ["is_more_sku"] = skus.Count > 1 ? 1 : 0,
                            ["sku_list"] = new JArray(skus.Select(k => new JObject
                            {
                                ["sku_id"] = k["sku_id"], ["spec"] = string.Join(",", Taobao.Props(k["properties_name"]).Select(p => p[3])), ["sku_quantity"] = k["quantity"],
                                ["outer_id"] = k["outer_id"], ["outer_goods_id"] = i["outer_id"]
                            }))
                        };
                    }))
                });
            },
            ["pdd.goods.quantity.update"] = (q, s) =>
            {
                JObject i = Item(Shop(s), (string)q["goods_id"]);
                JObject k = (i["skus"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x => (string)x["sku_id"] == (string)q["sku_id"] || (q["sku_id"] == null && (string)x["outer_id"] == (string)q["outer_id"]));
                long n = Util.L((string)q["quantity"]);
                if (k != null) k["quantity"] = (string)q["update_type"] == "2" ? (long)Util.N(k["quantity"]) + n : n;
                else i["num"] = (string)q["update_type"] == "2" ? (long)Util.N(i["num"]) + n : n;
                if (k != null) i["num"] = i["skus"].Sum(x => (long)Util.N(x["quantity"]));
                return Ok("goods_quantity_update_response", new JObject { ["is_success"] = true });
            },
            ["pdd.refund.list.increment.get"] = (q, s) =>
            {
                DateTime from = Util.Date((string)q["start_updated_at"]), to = Util.Date((string)q["end_updated_at"], DateTime.MaxValue);
                List<JObject> list = ((JObject)Shop(s)["refunds"]).Properties().Select(p => (JObject)p.Value).Where(x => Util.Date((string)x["modified"]) >= from && Util.Date((string)x["modified"]) <= to).ToList();
                return Ok("refund_increment_get_response", new JObject
                {
                    ["total_count"] = list.Count, ["refund_list"] = new JArray(Trades.Page(list, Util.L((string)q["page"], 1), Util.L((string)q["page_size"], 40)).Select(x => Refund(x, false)))
                });
            },
            ["pdd.refund.information.get"] = (q, s) =>
            {
                JObject r = ((JObject)Shop(s)["refunds"]).Properties().Select(p => (JObject)p.Value).FirstOrDefault(x => (string)x["tid"] == (string)q["order_sn"]) ?? throw new Fail("refund", "售后单不存在");
                return Refund(r, true);
            },
            ["pdd.refund.agree"] = (q, s) =>
            {
                JObject r = Shop(s)["refunds"][(string)Util.Parse((string)q["request"] ?? "{}")["after_sales_id"] ?? (string)q["after_sales_id"] ?? ""] as JObject ?? throw new Fail("refund", "售后单不存在");
                // Agreeing marks the after-sale as a finished refund at once, whatever its type,
                // unlike Pinduoduo, where agreeing to a return-and-refund first waits for the
                // buyer to send the goods back.
                r["status"] = "SUCCESS";
                r["modified"] = Util.Now();
                return new JObject { ["response"] = new JObject { ["result"] = new JObject { ["succ"] = true } } };
            },
            ["pdd.open.decrypt.batch"] = (q, s) => Decrypt(q, Shop(s), "open_decrypt_batch_response", false),
            ["pdd.open.decrypt.mask.batch"] = (q, s) => Decrypt(q, Shop(s), "open_decrypt_mask_batch_response", true),
            ["pdd.open.kms.encrypt.batch"] = (q, s) => Ok("open_kms_encrypt_batch_response", new JObject
            {
                ["data_encrypt_list"] = new JArray(Util.Arr((string)q["data_list"]).Select(d => new JObject { ["data_encrypt"] = Trades.Seal((string)d["data"]) }))
            }),
            ["pdd.open.kms.search.batch.v2"] = (q, s) => new JObject
            {
                ["open_kms_search_batch_response"] = new JObject
                {
                    ["search_text_list"] = new JArray(Util.Arr((string)q["input_list"]).Select(d => new JObject { ["input"] = d["input"], ["search_text"] = d["input"], ["success"] = true }))
                }
            },
            ["pdd.open.waybill.type.report"] = (q, s) => Ok("open_waybill_type_report_response", new JObject { ["success"] = Shop(s) != null }),
            ["pdd.waybill.search"] = (q, s) => Ok("pdd_waybill_search_response", new JObject
            {
                ["waybill_apply_subscription_cols"] = new JArray(((JArray)Shop(s)["waybill_accounts"]).OfType<JObject>().Where(a => q["wp_code"] == null || (string)a["cp_code"] == (string)q["wp_code"])
                    .GroupBy(a => (string)a["cp_code"]).Select(g => new JObject
                    {
                        ["wp_code"] = g.Key, ["wp_type"] = g.First()["cp_type"] ?? 1,
                        ["branch_account_cols"] = new JArray(g.Select(a => new JObject
                        {
                            ["branch_code"] = a["branch_code"], ["branch_name"] = a["branch_name"], ["quantity"] = a["quantity"], ["allocated_quantity"] = a["allocated_quantity"],
                            ["cancel_quantity"] = a["cancel_quantity"], ["service_info_cols"] = a["services"] ?? new JArray(), ["shipp_address_cols"] = new JArray(a["address"] ?? new JObject())
                        }))
                    }))
            }),
            ["pdd.cloudprint.stdtemplates.get"] = (q, s) => Ok("pdd_cloudprint_stdtemplates_get_response", new JObject
            {
                ["result"] = new JObject
                {
                    ["datas"] = new JArray(((JArray)Shop(s)["waybill_accounts"]).Select(a => (string)a["cp_code"]).Distinct().Where(cp => q["wp_code"] == null || cp == (string)q["wp_code"])
                        .Select(cp => new JObject
                        {
                            ["wp_code"] = cp, ["standard_templates"] = new JArray(new JObject
                            {
                                ["standard_template_id"] = 1, ["standard_template_name"] = cp + "标准模板", ["standard_template_url"] = Program.Base + "/template/" + cp, ["standard_waybill_type"] = 1
                            })
                        }))
                }
            }),
            ["pdd.cloudprint.customares.get"] = (q, s) => Ok("pdd_cloudprint_customares_get_response", new JObject { ["result"] = new JObject { ["datas"] = new JArray(Shop(s)["custom_areas"] ?? new JArray()) } }),
            ["pdd.waybill.get"] = (q, s) =>
            {
                JObject w = Util.Parse((string)q["param_waybill_cloud_print_apply_new_request"]);
                return Ok("pdd_waybill_get_response", new JObject
                {
                    ["modules"] = new JArray(w["trade_order_info_dtos"].Select(d => Issue(Shop(s), w, d)).Select(Waybill))
                });
            },
            ["pdd.waybill.update"] = (q, s) =>
            {
                JObject u = Util.Parse((string)q["param_waybill_cloud_print_update_request"]);
                JObject w = Waybills.Update(Shop(s), (string)u["waybill_code"], u["recipient"], u["sender"]);
                return Ok("pdd_waybill_update_response", new JObject { ["waybill_code"] = w["waybill_code"], ["print_data"] = PrintData(w) });
            },
            ["pdd.waybill.cancel"] = (q, s) =>
            {
                Waybills.Cancel(Shop(s), (string)q["waybill_code"]);
                return Ok("pdd_waybill_cancel_response", new JObject { ["cancel_result"] = true });
            },
            ["pdd.waybill.query.by.waybillcode"] = (q, s) => Ok("pdd_waybill_query_by_waybillcode_response", new JObject
            {
                ["modules"] = new JArray(Util.Arr((string)q["param_list"]).Select(p => new JObject { ["waybill_cloud_print_response"] = Waybill(Waybills.Get(Shop(s), (string)p["waybill_code"])) }))
            }),
        };

        static JObject Token(JObject t)
        {
            return new JObject
            {
                ["access_token"] = t["access_token"], ["expires_in"] = t["expires_in"], ["refresh_token"] = t["refresh_token"],
                ["refresh_token_expires_in"] = t["refresh_expires_in"], ["owner_id"] = t["shop_id"].ToString(), ["owner_name"] = t["shop_name"], ["scope"] = new JArray()
            };
        }

        // Extra waybills of a shipped order: recorded on the trade.
        static JObject Extra(JObject q, JObject s)
        {
            JObject t = Trades.Get(Shop(s), (string)q["order_sn"]);
            if ((string)t["status"] != Trades.Sent) throw new Fail("trade-state", "订单未发货");
            JArray extra = t["extra_waybills"] as JArray ?? (JArray)(t["extra_waybills"] = new JArray());
            foreach (JToken x in Util.Arr((string)q["extra_track_list"])) extra.Add(x);
            t["modified"] = Util.Now();
            return Ok("logistics_online_send_response", new JObject { ["is_success"] = true });
        }
    }
}
