/*
 * Converts one Pinduoduo order JSON object into a Trade with its Orders, gift PromotionDetails and
 * a TradeAttr JSON string, and wraps the platform's shipping calls: online send, pre-check, order
 * status check and extra tracking upload. Each API method follows the same path. It returns early
 * if AppCache already marks the token expired, builds a signed form, posts it through RequestApi,
 * and parses the JSON reply. On error code 10019 it marks the token expired, tries to refresh and
 * persist a new token, then calls itself again with it. Every API method returns null on success
 * or a user-facing message otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows
{
	internal partial class PinDuoDuoUtil
	{
		/// <summary>
		/// Maps the raw order fields onto Trade, translating status codes and filling receiver,
		/// money and time fields. It then builds one Order per item_list entry and one
		/// PromotionDetail per gift, and finally appends tag and memo text to SellerMemo and
		/// BuyerMessage. SellerNick always ends up carrying exactly one "PD:" prefix.
		/// </summary>
		public static Trade ParseTbTrade(string nick, JsonObject json)
		{
			Trade trade = new Trade();
			trade.TradeFrom = "PD";
			if (nick.StartsWith("PD:"))
			{
				trade.SellerNick = nick;
			}
			else
			{
				trade.SellerNick = "PD:" + nick;
			}
			trade.Type = "fixed";
			string orderSn = GetStringValue(json["order_sn"]);
			// The raw order_sn is kept in TradeMemo, because the numeric Tid cannot be turned back
			// into the dashed text.
			trade.Tid = ParseShortTid(orderSn);
			if (trade.Tid == 1220526857029192660L)
			{
				Utility.WriteLine(json);
			}
			trade.TradeMemo = orderSn;
			trade.SellerMemo = GetStringValue(json["remark"]);
			if (json.Contains("remark_tag"))
			{
				trade.SellerFlag = GetIntValue(json["remark_tag"]);
			}
			trade.BuyerMessage = GetStringValue(json["buyer_memo"]);
			trade.ReceiverCountry = GetStringValue(json["country"]);
			trade.ReceiverState = GetStringValue(json["province"]);
			// Province, city, district and street are forced to empty strings here, because they
			// are concatenated into the address prefix below and null would break StartsWith.
			if (trade.ReceiverState == null)
			{
				trade.ReceiverState = string.Empty;
			}
			trade.ReceiverCity = GetStringValue(json["city"]);
			if (trade.ReceiverCity == null)
			{
				trade.ReceiverCity = string.Empty;
			}
			trade.ReceiverDistrict = GetStringValue(json["town"]);
			if (trade.ReceiverDistrict == null)
			{
				trade.ReceiverDistrict = string.Empty;
			}
			trade.ReceiverTown = GetStringValue(json["street"]);
			if (trade.ReceiverTown == null)
			{
				trade.ReceiverTown = string.Empty;
			}
			else
			{
				Utility.WriteLine(trade.ReceiverTown);
			}
			if (json.Contains("receiver_address"))
			{
				trade.ReceiverAddress = GetStringValue(json["receiver_address"]);
			}
			else
			{
				// When only the full address is given, the leading region text is stripped. For
				// example, state 浙江省, city 杭州市 and district 西湖区 with address "浙江省杭州市西湖区 文三路" leave
				// "文三路".
				trade.ReceiverAddress = GetStringValue(json["address"]);
				if (trade.ReceiverAddress != null)
				{
					string regionPrefix = trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict;
					if (trade.ReceiverAddress.StartsWith(regionPrefix))
					{
						trade.ReceiverAddress = trade.ReceiverAddress.Substring(regionPrefix.Length).Trim();
					}
				}
			}
			// The trailing 市 is removed only after the prefix strip above, so that the prefix
			// still matches the address text exactly.
			if (trade.ReceiverState != null && trade.ReceiverState.EndsWith("市"))
			{
				trade.ReceiverState = trade.ReceiverState.Remove(trade.ReceiverState.Length - 1);
			}
			trade.ReceiverName = GetStringValue(json["receiver_name"]);
			if (trade.ReceiverName == null)
			{
				trade.ReceiverName = string.Empty;
			}
			trade.ReceiverMobile = GetStringValue(json["receiver_phone"]);
			if (trade.ReceiverMobile == null)
			{
				trade.ReceiverMobile = string.Empty;
			}
			trade.BuyerNick = trade.ReceiverName;
			// AlipayNo is reused as a "name|address" key built from GetReceiverIndex, so plain and
			// encrypted receiver data each reduce to a single comparable token.
			trade.AlipayNo = GetReceiverIndex(trade.ReceiverName) + "|" + GetReceiverIndex(trade.ReceiverAddress);
			string maskedAddress = GetStringValue(json["receiver_address_mask"]);
			// AreaId holds the masked name, phone and address joined by newlines. Newlines inside
			// the masked address are removed first, so the value always splits into exactly three
			// lines.
			if (!string.IsNullOrEmpty(maskedAddress))
			{
				maskedAddress = maskedAddress.Replace("\n", string.Empty);
				trade.AreaId = GetStringValue(json["receiver_name_mask"]) + "\n" + GetStringValue(json["receiver_phone_mask"]) + "\n" + maskedAddress;
			}
			trade.Oaid = GetStringValue(json["open_address_id"]);
			trade.PostFee = GetStringValue(json["postage"]);
			// A postage that parses above zero selects express shipping; a postage of zero or one
			// that does not parse above zero selects free shipping.
			if (Utility.ParseDouble(trade.PostFee) > 0.0)
			{
				trade.ShippingType = "express";
			}
			else
			{
				trade.ShippingType = "free";
			}
			// TotalFee is goods_amount plus postage, for example 55 + 8 gives "63".
			trade.TotalFee = (Utility.ParseDouble(GetStringValue(json["goods_amount"])) + Utility.ParseDouble(trade.PostFee)).ToString();
			trade.DiscountFee = GetStringValue(json["discount_amount"]);
			trade.Payment = GetStringValue(json["pay_amount"]);
			// The platform discount is moved from the discount into the payment. With pay 90,
			// discount 10 and platform discount 5, Payment becomes 95 and DiscountFee becomes 5.
			if (json.Contains("platform_discount"))
			{
				double platformDiscount = Utility.ParseDouble(GetStringValue(json["platform_discount"]));
				trade.Payment = (Utility.ParseDouble(trade.Payment) + platformDiscount).ToString();
				trade.DiscountFee = (Utility.ParseDouble(trade.DiscountFee) - platformDiscount).ToString();
			}
			trade.Created = GetStringValue(json["created_time"]);
			trade.Modified = GetStringValue(json["updated_at"]);
			trade.PayTime = GetStringValue(json["confirm_time"]);
			trade.ConsignTime = GetStringValue(json["shipping_time"]);
			long logisticsId = GetLongValue(json["logistics_id"]);
			string trackingNumber = GetStringValue(json["tracking_number"]);
			string orderStatus = GetStringValue(json["order_status"]);
			// Only codes 1 to 3 are translated; any other code is stored unchanged as the status
			// text.
			switch (orderStatus)
			{
				case "1":
					trade.Status = "WAIT_SELLER_SEND_GOODS";
					break;
				case "2":
					trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
					break;
				case "3":
					trade.Status = "TRADE_FINISHED";
					break;
				default:
					trade.Status = orderStatus;
					break;
			}
			string refundStatus = GetStringValue(json["refund_status"]);
			// Code 1 clears the refund status and codes 2 to 4 are translated. Any other value
			// passes through unchanged because there is no default case. Code 4 also overrides the
			// trade status: TRADE_CLOSED when no shipping time was given, TRADE_FINISHED
			// otherwise.
			switch (refundStatus)
			{
				case "1":
					refundStatus = null;
					break;
				case "2":
					refundStatus = "WAIT_SELLER_AGREE";
					break;
				case "3":
					refundStatus = "FULL_REFUNDING";
					break;
				case "4":
					refundStatus = "SUCCESS";
					if (trade.ConsignTime == null)
					{
						trade.Status = "TRADE_CLOSED";
						break;
					}
					trade.Status = "TRADE_FINISHED";
					break;
			}
			bool isGift = false;
			// The order counts as a gift order only when the first related order has relation_type
			// "4"; later entries are not examined.
			if (json.Contains("related_order_list"))
			{
				JsonArray relatedOrders = json["related_order_list"] as JsonArray;
				if (relatedOrders.Count > 0 && "4".Equals(GetStringValue(relatedOrders.GetObject(0)["relation_type"])))
				{
					isGift = true;
				}
			}
			// A gift order's creation time is moved two seconds earlier. The length check of 19
			// matches the "yyyy-MM-dd HH:mm:ss" pattern that ParseExact requires, so other formats
			// are left untouched.
			if (isGift && !string.IsNullOrEmpty(trade.Created) && trade.Created.Length == 19)
			{
				trade.Created = DateTime.ParseExact(trade.Created, "yyyy-MM-dd HH:mm:ss", null).AddSeconds(-2.0).ToString("yyyy-MM-dd HH:mm:ss");
			}
			double itemsTotal = 0.0;
			if (json.Contains("item_list"))
			{
				trade.Orders = new List<Order>();
				JsonArray items = json["item_list"] as JsonArray;
				for (int i = 0; i < items.Count; i++)
				{
					JsonObject item = items.GetObject(i);
					Order order = new Order();
					order.Tid = trade.Tid;
					// Order ids are Tid plus a one-based index, so Tid 5000 with two items gives
					// Oid 5001 and 5002.
					order.Oid = trade.Tid + i + 1;
					order.SellerNick = trade.SellerNick;
					order.Status = trade.Status;
					order.OrderFrom = trade.TradeFrom;
					order.NumIid = GetLongValue(item["goods_id"]);
					order.SkuId = GetStringValue(item["sku_id"]);
					order.OuterIid = GetStringValue(item["outer_goods_id"]);
					// Empty outer ids are normalised to null so that later code sees one "absent"
					// value.
					if (string.IsNullOrEmpty(order.OuterIid))
					{
						order.OuterIid = null;
					}
					order.OuterSkuId = GetStringValue(item["outer_id"]);
					if (string.IsNullOrEmpty(order.OuterSkuId))
					{
						order.OuterSkuId = null;
					}
					string goodsSpec = GetStringValue(item["goods_spec"]);
					if (!string.IsNullOrEmpty(goodsSpec))
					{
						StringBuilder stringBuilder = new StringBuilder();
						// The comma-separated spec becomes numbered properties. "红色, XL" gives
						// "规格1:红色;规格2:XL". Blank parts are skipped, but they still advance the
						// number, so "红色,,XL" gives "规格1:红色;规格3:XL".
						string[] specParts = goodsSpec.Split(new char[] { ',' });
						for (int j = 0; j < specParts.Length; j++)
						{
							string specPart = specParts[j].Trim();
							if (!string.IsNullOrEmpty(specPart))
							{
								if (stringBuilder.Length > 0)
								{
									stringBuilder.Append(";");
								}
								stringBuilder.AppendFormat("规格{0}:{1}", j + 1, specPart);
							}
						}
						order.SkuPropertiesName = stringBuilder.ToString();
					}
					order.Title = GetStringValue(item["goods_name"]);
					if (isGift)
					{
						order.Title = "[赠品]" + order.Title;
					}
					order.Price = GetStringValue(item["goods_price"]);
					order.Num = GetLongValue(item["goods_count"]);
					// The line total is unit price times count, before any discount.
					order.TotalFee = (Utility.ParseDouble(order.Price) * order.Num).ToString();
					order.Payment = order.TotalFee;
					order.PicPath = GetStringValue(item["goods_img"]);
					order.RefundStatus = refundStatus;
					order.ConsignTime = trade.ConsignTime;
					if (logisticsId > 0)
					{
						order.LogisticsCompany = GetLogisticsName(logisticsId);
						order.InvoiceNo = trackingNumber;
					}
					// With a single item, the order-level discount is the line total minus
					// goods_amount. For example, price 30 times 2 is 60, and goods_amount 55 gives
					// DiscountFee 5 and TotalFee 55. The order also takes the trade payment, which
					// already includes any platform discount.
					if (items.Count == 1)
					{
						double goodsAmount = Utility.ParseDouble(GetStringValue(json["goods_amount"]));
						order.DiscountFee = (Utility.ParseDouble(order.TotalFee) - goodsAmount).ToString();
						order.TotalFee = goodsAmount.ToString();
						order.Payment = trade.Payment;
					}
					itemsTotal += Utility.ParseDouble(order.TotalFee);
					trade.Orders.Add(order);
					trade.Num += order.Num;
					// The first order's id, price, title and picture represent the whole trade.
					if (trade.Orders.Count == 1)
					{
						trade.NumIid = order.NumIid;
						trade.Price = order.Price;
						trade.Title = order.Title;
						trade.PicPath = order.PicPath;
					}
					else if (trade.Orders.Count > 1 && i == items.Count - 1)
					{
						double extraDiscount = itemsTotal - Utility.ParseDouble(GetStringValue(json["goods_amount"]));
						trade.DiscountFee = (Utility.ParseDouble(trade.DiscountFee) + extraDiscount).ToString();
					}
				}
			}
			int giftOrderStatus = GetIntValue(json["gift_order_status"]);
			// Gifts are skipped when gift_order_status is 1. PromotionDetail ids use the same
			// Tid-plus-index scheme as the orders.
			if (json.Contains("gift_list") && giftOrderStatus != 1)
			{
				JsonArray gifts = json["gift_list"] as JsonArray;
				if (gifts.Count > 0)
				{
					trade.PromotionDetails = new List<PromotionDetail>();
					for (int k = 0; k < gifts.Count; k++)
					{
						JsonObject gift = gifts.GetObject(k);
						PromotionDetail promotionDetail = new PromotionDetail();
						promotionDetail.Tid = trade.Tid;
						promotionDetail.Id = trade.Tid + k + 1;
						promotionDetail.GiftItemId = GetStringValue(gift["goods_id"]);
						promotionDetail.GiftItemName = GetStringValue(gift["goods_name"]);
						string giftSpec = GetStringValue(gift["goods_spec"]);
						if (!string.IsNullOrEmpty(giftSpec))
						{
							// The gift spec is appended to the gift name after a space, so both
							// fit in one display field.
							promotionDetail.GiftItemName = promotionDetail.GiftItemName + " " + giftSpec;
						}
						promotionDetail.GiftItemNum = GetStringValue(gift["goods_count"]);
						promotionDetail.PromotionId = GetStringValue(gift["outer_goods_id"]);
						promotionDetail.PromotionName = GetStringValue(gift["outer_id"]);
						trade.PromotionDetails.Add(promotionDetail);
					}
				}
			}
			// The risk flag is written before last_ship_time so that the later step can merge into
			// an existing TradeAttr object instead of starting a new one. IsRiskControl reads this
			// flag back.
			string riskControlStatus = GetStringValue(json["risk_control_status"]);
			if ("1".Equals(riskControlStatus))
			{
				trade.TradeAttr = "{\"risk_control_status\":\"1\"}";
			}
			if (json.Contains("last_ship_time"))
			{
				string lastShipTime = GetStringValue(json["last_ship_time"]);
				if (!string.IsNullOrEmpty(lastShipTime))
				{
					// When TradeAttr already exists, the key is merged through TopUtil; otherwise
					// a one-key JSON object is built directly.
					if (trade.TradeAttr != null)
					{
						trade.TradeAttr = TopUtil.SetTradeAttrValue(trade.TradeAttr, "last_ship_time", lastShipTime).ToString();
					}
					else
					{
						trade.TradeAttr = "{\"last_ship_time\":\"" + lastShipTime + "\"}";
					}
				}
			}
			if (json.Contains("order_tag_list"))
			{
				JsonArray orderTags = json["order_tag_list"] as JsonArray;
				if (orderTags.Count > 0)
				{
					// Only tags whose value is "1" add a note. Each note starts with ';', so
					// SellerMemo begins with ';' when there was no remark text.
					for (int l = 0; l < orderTags.Count; l++)
					{
						JsonObject tag = orderTags.GetObject(l);
						string tagName = tag["name"].ToString();
						string value = tag["value"].ToString();
						if ("1".Equals(value))
						{
							if ("has_subsidy_postage".Equals(tagName))
							{
								trade.SellerMemo = trade.SellerMemo + ";补贴运费红包";
							}
							else if ("region_black_delay_shipping".Equals(tagName))
							{
								trade.SellerMemo = trade.SellerMemo + ";可延迟发货";
							}
							else if ("has_sf_express_service".Equals(tagName))
							{
								trade.SellerMemo = trade.SellerMemo + ";加运费发顺丰";
							}
							else if ("conso_order".Equals(tagName))
							{
								trade.SellerMemo = trade.SellerMemo + ";集运订单";
							}
						}
					}
				}
			}
			if (json.Contains("express_memos"))
			{
				JsonArray expressMemos = json["express_memos"] as JsonArray;
				if (expressMemos != null)
				{
					// Only memos with scene 1 are appended to the buyer message, each after a ';'
					// separator.
					for (int m = 0; m < expressMemos.Count; m++)
					{
						JsonObject expressMemo = expressMemos.GetObject(m);
						int scene = GetIntValue(expressMemo["scene"]);
						string memoTag = expressMemo["tag"].ToString();
						if (scene == 1)
						{
							trade.BuyerMessage = trade.BuyerMessage + ";" + memoTag;
						}
					}
				}
			}
			return trade;
		}

		/// <summary>
		/// Turns the textual order number into a long. Numbers whose first six characters compare
		/// below "210820" drop their first seven characters. Others drop the first two characters
		/// and all dashes, so "210901-0123456789" gives 9010123456789. If that parse throws, it
		/// logs the error and falls back to dropping seven characters.
		/// </summary>
		internal static long ParseShortTid(string order_sn)
		{
			string prefix = order_sn.Substring(0, 6);
			long tid;
			if (prefix.CompareTo("210820") < 0)
			{
				tid = long.Parse(order_sn.Substring(7));
			}
			else
			{
				string digits;
				try
				{
					digits = order_sn.Substring(2).Replace("-", string.Empty);
					tid = long.Parse(digits);
				}
				catch (Exception ex)
				{
					Utility.WriteLine("order_sn:" + order_sn + " error:" + ex.ToString());
					tid = long.Parse(order_sn.Substring(7));
				}
			}
			return tid;
		}

		/// <summary>
		/// For data that IsEncryptData accepts, the first character is taken as the delimiter and
		/// the text is split on it, with empty pieces dropped. With '~' and at least three pieces
		/// the second piece is returned, so "~a~b~c~" gives "b". Otherwise the first piece is
		/// returned, so "~a~b~" gives "a". Any other data is returned unchanged.
		/// </summary>
		public static string GetReceiverIndex(string data)
		{
			if (IsEncryptData(data))
			{
				char delimiter = data[0];
				string[] parts = data.Split(new char[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
				if (delimiter.Equals('~') && parts.Length >= 3)
				{
					return parts[1];
				}
				return parts[0];
			}
			return data;
		}

		/// <summary>
		/// True only for PD or DW trades whose TradeAttr has risk_control_status "1", the value
		/// ParseTbTrade writes for risky orders.
		/// </summary>
		public static bool IsRiskControl(Trade trade)
		{
			if (trade != null && ("PD".Equals(trade.TradeFrom) || "DW".Equals(trade.TradeFrom)) && trade.TradeAttr != null)
			{
				string tradeAttrValue = TopUtil.GetTradeAttrValue(trade.TradeAttr, "risk_control_status");
				return "1".Equals(tradeAttrValue);
			}
			return false;
		}

		/// <summary>
		/// Reports shipment of one order with a company code and tracking number. Returns null on
		/// success or an error message.
		/// </summary>
		public static string LogisticsOnlineSend(string accessToken, string tid, string company_code, string tracking_number, int redelivery_type)
		{
			string error = null;
			if (AppCache.IsExpiredSessionKey(accessToken))
			{
				error = "授权已过期，请重新授权";
				return error;
			}
			// For redelivery type 1, the pre-check runs first. Because it takes the token by ref,
			// a token it refreshes is used by the send below.
			if (redelivery_type == 1)
			{
				error = LogisticsPreCheck(ref accessToken, tid, GetLogisticsPddCode(company_code), tracking_number);
				if (error != null)
				{
					return error;
				}
			}
			// The form parameters are built in the same order in every API method here. The sign
			// is added last, so that SignRequest receives every other parameter.
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("type", "pdd.logistics.online.send");
			nameValueCollection.Add("data_type", "JSON");
			nameValueCollection.Add("access_token", accessToken);
			nameValueCollection.Add("client_id", CLIENT_ID);
			nameValueCollection.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
			nameValueCollection.Add("order_sn", tid);
			nameValueCollection.Add("logistics_id", GetLogisticsId(company_code).ToString());
			nameValueCollection.Add("tracking_number", tracking_number.ToString());
			nameValueCollection.Add("redelivery_type", redelivery_type.ToString());
			nameValueCollection.Add("sign", SignRequest(nameValueCollection));
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = RequestApi(myWebClient, nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			// Only an HTTP 200 reply is parsed. Any other status becomes a message built from
			// Utility.ParseError.
			if (responseResult.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jsonObject = new JsonObject();
				try
				{
					jsonObject.Import(new JsonTextReader(new global::System.IO.StringReader(responseResult.Text)));
					ResponseError responseError = ParseError(jsonObject);
					// With no API error, success depends on the is_success flag. A reply without
					// the send-response key leaves error null.
					if (responseError == null)
					{
						if (jsonObject.Contains("logistics_online_send_response"))
						{
							JsonObject sendResponse = jsonObject["logistics_online_send_response"] as JsonObject;
							if (GetBooleanValue(sendResponse["is_success"]))
							{
								error = null;
							}
							else
							{
								error = "发货系统故障，请稍候重试";
							}
						}
					}
					else
					{
						// Error 10019 marks the token expired. A refresh is tried only when a
						// stored refresh token exists, has not expired and ValidRefreshToken
						// allows it. The new tokens are saved through UpdatePDSessionKey before
						// the whole call is retried.
						if ("10019".Equals(responseError.Error))
						{
							AppCache.AddExpiredSessionKey(accessToken);
							TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(8, accessToken);
							if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken) && AppCache.SystemTime.CompareTo(taobaoStatus.RefreshExpires) < 0 && ValidRefreshToken(taobaoStatus.Nick))
							{
								string refreshError = null;
								PddToken pddToken = RefreshToken(taobaoStatus.Nick, taobaoStatus.RefreshToken, out refreshError);
								if (pddToken != null)
								{
									taobaoStatus.SessionKey = pddToken.access_token;
									taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds((double)pddToken.expires_in);
									taobaoStatus.RefreshToken = pddToken.refresh_token;
									UpdatePDSessionKey(taobaoStatus.UserId, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
									accessToken = pddToken.access_token;
									return LogisticsOnlineSend(accessToken, tid, company_code, tracking_number, redelivery_type);
								}
							}
						}
						// When no retry happened, the platform message is returned. A "retry after
						// N seconds" network-timeout message is replaced by advice to configure
						// the platform's electronic waybill printing.
						error = responseError.Message;
						Regex regex = new Regex("网络超时异常, 请([0-9]+)秒后重试");
						Match match = regex.Match(error + string.Empty);
						if (match.Success)
						{
							error = "发货超时，请配置拼多多电子面单打单.";
						}
					}
				}
				catch (Exception ex)
				{
					// Parse or lookup exceptions are logged and turned into a server-response
					// message rather than thrown.
					Utility.WriteLine(ex.ToString());
					error = "服务器响应异常：" + ex.Message;
				}
			}
			else
			{
				error = "无法访问拼多多服务：" + Utility.ParseError(responseResult.Status).Message;
			}
			return error;
		}

		/// <summary>
		/// Asks the platform whether the tracking number may be used for this order; the allowed
		/// flag decides success. It uses the same token check, signing, 10019 refresh-and-retry and
		/// timeout rewrite as LogisticsOnlineSend. It writes a refreshed token back through ref, so
		/// the caller can keep using it.
		/// </summary>
		private static string LogisticsPreCheck(ref string accessToken, string tid, string ship_code, string tracking_number)
		{
			string error = null;
			if (AppCache.IsExpiredSessionKey(accessToken))
			{
				error = "授权已过期，请重新授权";
				return error;
			}
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("type", "pdd.open.logistics.pre.check");
			nameValueCollection.Add("data_type", "JSON");
			nameValueCollection.Add("access_token", accessToken);
			nameValueCollection.Add("client_id", CLIENT_ID);
			nameValueCollection.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
			nameValueCollection.Add("order_sn", tid);
			// This call takes the platform's own company code, which the caller gets from
			// GetLogisticsPddCode, instead of the numeric logistics id used by the send call.
			nameValueCollection.Add("ship_code", ship_code);
			nameValueCollection.Add("tracking_number", tracking_number);
			nameValueCollection.Add("sign", SignRequest(nameValueCollection));
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = RequestApi(myWebClient, nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			if (responseResult.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jsonObject = new JsonObject();
				try
				{
					jsonObject.Import(new JsonTextReader(new global::System.IO.StringReader(responseResult.Text)));
					ResponseError responseError = ParseError(jsonObject);
					if (responseError == null)
					{
						if (jsonObject.Contains("logistics_pre_check_response"))
						{
							JsonObject preCheckResponse = jsonObject["logistics_pre_check_response"] as JsonObject;
							if (GetBooleanValue(preCheckResponse["allowed"]))
							{
								error = null;
							}
							else
							{
								error = "发货系统故障，请稍候重试";
							}
						}
					}
					else
					{
						if ("10019".Equals(responseError.Error))
						{
							AppCache.AddExpiredSessionKey(accessToken);
							TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(8, accessToken);
							if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken) && AppCache.SystemTime.CompareTo(taobaoStatus.RefreshExpires) < 0 && ValidRefreshToken(taobaoStatus.Nick))
							{
								string refreshError = null;
								PddToken pddToken = RefreshToken(taobaoStatus.Nick, taobaoStatus.RefreshToken, out refreshError);
								if (pddToken != null)
								{
									taobaoStatus.SessionKey = pddToken.access_token;
									taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds((double)pddToken.expires_in);
									taobaoStatus.RefreshToken = pddToken.refresh_token;
									UpdatePDSessionKey(taobaoStatus.UserId, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
									accessToken = pddToken.access_token;
									return LogisticsPreCheck(ref accessToken, tid, ship_code, tracking_number);
								}
							}
						}
						error = responseError.Message;
						Regex regex = new Regex("网络超时异常, 请([0-9]+)秒后重试");
						Match match = regex.Match(error + string.Empty);
						if (match.Success)
						{
							error = "发货超时，请配置拼多多电子面单打单.";
						}
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					error = "服务器响应异常：" + ex.Message;
				}
			}
			else
			{
				error = "无法访问拼多多服务：" + Utility.ParseError(responseResult.Status).Message;
			}
			return error;
		}

		/// <summary>
		/// Confirms before shipping that the order is still awaiting shipment. It requires
		/// order_status "1" and refund_status "1", which ParseTbTrade reads as waiting to ship and
		/// no refund. A refreshed token is returned through ref.
		/// </summary>
		public static string CheckOrderLogisticsStatus(ref string accessToken, string tid)
		{
			string error = null;
			if (AppCache.IsExpiredSessionKey(accessToken))
			{
				error = "授权已过期，请重新授权";
				return error;
			}
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("type", "pdd.order.status.get");
			nameValueCollection.Add("data_type", "JSON");
			nameValueCollection.Add("access_token", accessToken);
			nameValueCollection.Add("client_id", CLIENT_ID);
			nameValueCollection.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
			nameValueCollection.Add("order_sns", tid);
			nameValueCollection.Add("sign", SignRequest(nameValueCollection));
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = RequestApi(myWebClient, nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			if (responseResult.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jsonObject = new JsonObject();
				try
				{
					jsonObject.Import(new JsonTextReader(new global::System.IO.StringReader(responseResult.Text)));
					ResponseError responseError = ParseError(jsonObject);
					if (responseError == null)
					{
						if (jsonObject.Contains("order_status_get_response"))
						{
							JsonObject statusResponse = jsonObject["order_status_get_response"] as JsonObject;
							if (statusResponse.Contains("order_status_list"))
							{
								JsonArray statusList = statusResponse["order_status_list"] as JsonArray;
								// The checks run only when exactly one status entry comes back.
								// With zero or several entries, error stays null and the call
								// counts as passing.
								if (statusList.Length == 1)
								{
									JsonObject statusEntry = statusList.GetObject(0);
									string orderStatus = statusEntry["order_status"].ToString();
									string refundStatus = statusEntry["refund_status"].ToString();
									// The order state is tested before the refund state, so an
									// order failing both reports only the order-state message.
									if (!"1".Equals(orderStatus))
									{
										error = "订单状态不允许发货";
									}
									else if (!"1".Equals(refundStatus))
									{
										error = "订单存在退款或售后，请手工排查";
									}
								}
							}
						}
					}
					else
					{
						if ("10019".Equals(responseError.Error))
						{
							AppCache.AddExpiredSessionKey(accessToken);
							TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(8, accessToken);
							if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken) && AppCache.SystemTime.CompareTo(taobaoStatus.RefreshExpires) < 0 && ValidRefreshToken(taobaoStatus.Nick))
							{
								string refreshError = null;
								PddToken pddToken = RefreshToken(taobaoStatus.Nick, taobaoStatus.RefreshToken, out refreshError);
								if (pddToken != null)
								{
									taobaoStatus.SessionKey = pddToken.access_token;
									taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds((double)pddToken.expires_in);
									taobaoStatus.RefreshToken = pddToken.refresh_token;
									UpdatePDSessionKey(taobaoStatus.UserId, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
									accessToken = pddToken.access_token;
									return CheckOrderLogisticsStatus(ref accessToken, tid);
								}
							}
						}
						error = responseError.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					error = "服务器响应异常：" + ex.Message;
				}
			}
			else
			{
				error = "无法访问拼多多服务：" + Utility.ParseError(responseResult.Status).Message;
			}
			return error;
		}

		/// <summary>
		/// Uploads additional tracking numbers for an already shipped order, all under one company
		/// and one extra_track_type.
		/// </summary>
		public static string UploadExtraLogistics(string accessToken, string tid, string company_code, List<string> tracking_numbers, string type)
		{
			string error = null;
			if (AppCache.IsExpiredSessionKey(accessToken))
			{
				error = "授权已过期，请重新授权";
				return error;
			}
			JsonArray jsonArray = new JsonArray();
			// Blank tracking numbers are skipped and the rest are trimmed, so an all-blank list
			// sends an empty JSON array.
			foreach (string tracking_number in tracking_numbers)
			{
				if (tracking_number.Trim().Length > 0)
				{
					JsonObject jsonObject = new JsonObject();
					jsonObject.Put("shipping_id", GetLogisticsId(company_code));
					jsonObject.Put("tracking_number", tracking_number.Trim());
					jsonObject.Put("extra_track_type", type);
					jsonArray.Add(jsonObject);
				}
			}
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("type", "pdd.order.upload.extra.logistics");
			nameValueCollection.Add("data_type", "JSON");
			nameValueCollection.Add("access_token", accessToken);
			nameValueCollection.Add("client_id", CLIENT_ID);
			nameValueCollection.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
			nameValueCollection.Add("order_sn", tid);
			// The entries go out as a single JSON-array string parameter, so the sign covers the
			// whole list.
			nameValueCollection.Add("extra_track_list", jsonArray.ToString());
			nameValueCollection.Add("sign", SignRequest(nameValueCollection));
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = RequestApi(myWebClient, nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			if (responseResult.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject responseJson = new JsonObject();
				try
				{
					responseJson.Import(new JsonTextReader(new global::System.IO.StringReader(responseResult.Text)));
					ResponseError responseError = ParseError(responseJson);
					if (responseError == null)
					{
						// Success is read from the logistics_online_send_response key and its
						// is_success flag, the same as in LogisticsOnlineSend.
						if (responseJson.Contains("logistics_online_send_response"))
						{
							JsonObject sendResponse = responseJson["logistics_online_send_response"] as JsonObject;
							if (GetBooleanValue(sendResponse["is_success"]))
							{
								error = null;
							}
							else
							{
								error = "发货系统故障，请稍候重试";
							}
						}
					}
					else
					{
						if ("10019".Equals(responseError.Error))
						{
							AppCache.AddExpiredSessionKey(accessToken);
							TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(8, accessToken);
							if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken) && AppCache.SystemTime.CompareTo(taobaoStatus.RefreshExpires) < 0 && ValidRefreshToken(taobaoStatus.Nick))
							{
								string refreshError = null;
								PddToken pddToken = RefreshToken(taobaoStatus.Nick, taobaoStatus.RefreshToken, out refreshError);
								if (pddToken != null)
								{
									taobaoStatus.SessionKey = pddToken.access_token;
									taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds((double)pddToken.expires_in);
									taobaoStatus.RefreshToken = pddToken.refresh_token;
									UpdatePDSessionKey(taobaoStatus.UserId, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
									accessToken = pddToken.access_token;
									// The retry passes the original tracking list, so the
									// extra-track array is rebuilt with the refreshed token.
									return UploadExtraLogistics(accessToken, tid, company_code, tracking_numbers, type);
								}
							}
						}
						error = responseError.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					error = "服务器响应异常：" + ex.Message;
				}
			}
			else
			{
				error = "无法访问拼多多服务：" + Utility.ParseError(responseResult.Status).Message;
			}
			return error;
		}
	}
}
