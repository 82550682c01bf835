/*
 * Wraps several Douyin open-platform order and logistics calls: batch decryption of a trade's
 * receiver fields, the waybill credential token, merge checks, search-index lookup, order search
 * by receiver, and waybill create/update. Each call builds a JSON parameter object, sends it
 * through RequestApi, parses the reply with Jayrock, and checks it with ParseError. When the error
 * text reports a missing or expired access_token, the shop status is refreshed through
 * RefreshToken. The new tokens are written back to the cached status and persisted with
 * UpdateDYSessionKey, and the same method is called again with the new token. Failures come back
 * as an error string rather than as exceptions, because parse errors are caught, logged and turned
 * into messages.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Security.Cryptography;
using Top.Api.Domain;
using System.Collections.Generic;
using Top.Api;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json.Conversion;
using System.Runtime.Serialization.Json;

namespace Evmenia.DranoNo.Windows
{
	/// <summary>
	/// 抖音的工具类
	/// </summary>
	partial class DouYinUtil
	{
		/// <summary>
		/// Returns null when decryption ran without error, otherwise an error message; decrypted
		/// values are written into the passed trade in place through ReplaceDataWithEncryptedKey.
		/// </summary>
		internal static string DecryptTradeDo(String nick, string accessToken, ref Trade trade)
		{
			string errMsg = null;
			// Looked up by nick so the shop id header and a possible token refresh can use the
			// same status; status may be null, which is handled below.
			Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(nick);
			JsonArray cipherInfos = new JsonArray();
			// Only fields that IsEncryptData reports as cipher text are sent. Every entry uses the
			// trade's Tid as auth_id, so the reply can be mapped back to this one trade. If none
			// are encrypted, the request still goes out with an empty cipher_infos array.
			if (IsEncryptData(trade.ShopPick))//收货地址解密
			{
				JsonObject cipherInfo = new JsonObject();
				cipherInfo.Put("auth_id", trade.Tid.ToString());
				cipherInfo.Put("cipher_text", trade.ShopPick);
				cipherInfos.Add(cipherInfo);
			}
			if (IsEncryptData(trade.Sid))
			{
				JsonObject cipherInfo = new JsonObject();
				cipherInfo.Put("auth_id", trade.Tid.ToString());
				cipherInfo.Put("cipher_text", trade.Sid);
				cipherInfos.Add(cipherInfo);
			}
			if (IsEncryptData(trade.Snapshot))
			{
				JsonObject cipherInfo = new JsonObject();
				cipherInfo.Put("auth_id", trade.Tid.ToString());
				cipherInfo.Put("cipher_text", trade.Snapshot);
				cipherInfos.Add(cipherInfo);
			}

			JsonObject param = new JsonObject();
			param.Put("cipher_infos", cipherInfos);

			Dictionary<string, string> customHeaders = new Dictionary<string, string>();
			// The same event id is sent as a header here and passed again to
			// ReportOrderSecurityEventDo below, tying the decrypt request and the security report
			// together.
			string escEventId = RequestEscEventId();
			customHeaders["doudian-event-id"] = escEventId;//截图唯一标识
			// Without a cached status the shop id header falls back to "0" rather than being
			// omitted.
			if (status != null)
			{
				customHeaders["doudian-shop-id"] = status.UserId.ToString();
			}
			else
			{
				customHeaders["doudian-shop-id"] = "0";
			}
			customHeaders["doudian-organ-id"] = Utility.Ticket.OrganId;//商户编号

			ResponseResult result = RequestApi(param, "order.batchDecrypt", accessToken, null, customHeaders);
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jo = new JsonObject();
				try
				{
					jo.Import(new JsonTextReader(new StringReader(result.Text)));

					ResponseError error = ParseError(jo);
					if (error == null)
					{
						JsonObject data = null;
						if (jo.Contains("data"))
						{
							data = jo["data"] as JsonObject;
						}

						// A reply without data or decrypt_infos counts as success with nothing
						// replaced and nothing reported.
						if (data != null && data.Contains("decrypt_infos"))
						{
							JsonArray errorList = data["decrypt_infos"] as JsonArray;
							for (int i = 0; i < errorList.Count; i++)
							{
								JsonObject error2 = errorList.GetObject(i);
								// Entries lacking decrypt_text are skipped, so those fields keep
								// their cipher text.
								if (error2.Contains("decrypt_text"))
								{
									// auth_id is parsed back to a long to select the trade;
									// wrapping the single trade in a list fits
									// ReplaceDataWithEncryptedKey's list parameter.
									long tradeId = long.Parse((string)error2["auth_id"]);
									ReplaceDataWithEncryptedKey(new List<Trade>() { trade }, tradeId, (string)error2["cipher_text"], (string)error2["decrypt_text"]);
								}
							}

							List<long> tids = new List<long>();
							tids.Add(trade.Tid);
							// The view and security-event reports run only after a successful
							// decrypt_infos reply, using the shop id header value chosen above.
							ReportOrderQuery(accessToken, tids, "view_order", true);
							ReportOrderSecurityEventDo(accessToken, escEventId, customHeaders["doudian-shop-id"], tids, 1, true);
						}
					}
					else
					{
						// Token refresh is attempted only when the refresh token exists and
						// RefreshExpires is still in the future; the refreshed access token, its
						// expiry computed from expires_in seconds, and the new refresh token are
						// stored in the cached status before persisting.
						if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
						{
							if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
							{
								if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
								{
									string refreshMsg = null;
									DYToken dyToken = RefreshToken(nick, status.RefreshToken, out refreshMsg);
									if (dyToken != null)
									{
										status.SessionKey = dyToken.access_token;
										status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
										status.RefreshToken = dyToken.refresh_token;
										UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

										//重新请求一次接口
										accessToken = dyToken.access_token;
										// The retry is a fresh recursive call, so a second
										// expired-token reply would repeat this refresh path.
										return DecryptTradeDo(nick, accessToken, ref trade);
									}
								}
							}
						}
						// Reached when no refresh was possible or RefreshToken returned null, so
						// the original API message is reported.
						errMsg = error.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					errMsg = ex.Message;
				}
			}
			else
			{
				// A non-OK HTTP status produces a fixed prefix plus the text Utility.ParseError
				// gives for that status.
				errMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
			}

			return errMsg;
		}

		/// <summary>
		/// 抖音开放平台-发货助手-获取面单凭证
		/// http://op.jinritemai.com/docs/api-docs/16/24
		/// </summary>
		/// <returns></returns>
		public static string RequestMCToken(string accessToken, out string errMsg)
		{
			// Returns the token string, or null; errMsg is set on API, parse or HTTP failure.
			JsonObject param = new JsonObject();
			errMsg = null;
			ResponseResult result = RequestApi(param, "order.getMCToken", accessToken);
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jo = new JsonObject();
				try
				{
					jo.Import(new JsonTextReader(new StringReader(result.Text)));

					ResponseError error = ParseError(jo);
					if (error == null)
					{
						JsonObject data = null;
						if (jo.Contains("data"))
						{
							data = jo["data"] as JsonObject;
						}

						// A successful reply without a data object returns null while errMsg stays
						// null.
						if (data != null)
						{
							return GetStringValue(data["token"]);
						}
					}
					else
					{
						if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
						{
							// No nick is available here, so the shop status is found by platform
							// 11 and the current access token.
							var status = AppCache.FindTaobaoStatus(11, accessToken);
							if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
							{
								if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
								{
									string refreshMsg = null;
									DYToken dyToken = RefreshToken(status.Nick, status.RefreshToken, out refreshMsg);
									if (dyToken != null)
									{
										status.SessionKey = dyToken.access_token;
										status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
										status.RefreshToken = dyToken.refresh_token;
										UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

										//重新请求一次接口
										accessToken = dyToken.access_token;
										return RequestMCToken(accessToken, out errMsg);
									}
								}
							}
						}
						errMsg = error.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					errMsg = ex.Message;
				}

				// Reached on API errors and caught exceptions; errMsg already holds the reason.
				return null;
			}
			else
			{
				errMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
			}
			return null;
		}

		/// <summary>
		/// 可合单的订单剔除不可合单的情况
		/// </summary>
		/// <param name="trades"></param>
		/// <returns></returns>
		public static List<string> CheckTradeMerge(List<Trade> trades)
		{
			// Returns the results of CheckTradeMergeDo for groups of trades that share a buyer but
			// whose open address ids differ.
			List<string> failTradeList = new List<string>();

			Dictionary<string, List<Trade>> tradesMap = new Dictionary<string, List<Trade>>();
			foreach (var trade in trades)
			{
				var sellerNick = trade.SellerNick;
				// Only trades whose seller nick starts with "DY:", that carry an Oaid, and whose
				// status is WAIT_SELLER_SEND_GOODS take part; other trades are ignored entirely.
				if (sellerNick.StartsWith("DY:") && !string.IsNullOrEmpty(trade.Oaid) && trade.Status.Equals("WAIT_SELLER_SEND_GOODS"))
				{
					if (!tradesMap.ContainsKey(sellerNick))
					{
						tradesMap[sellerNick] = new List<Trade>();
					}
					tradesMap[sellerNick].Add(trade);
				}
			}

			foreach (string nick in tradesMap.Keys)
			{
				List<Trade> mergeTradeList2 = new List<Trade>();
				List<Trade> shopTrades = tradesMap[nick];
				Dictionary<string, List<Trade>> shopTradesMap = new Dictionary<string, List<Trade>>();

				foreach (Trade trade in shopTrades)
				{
					// The buyer key is BuyerOpenUid when present; otherwise it is the plain
					// concatenation of BuyerNick, ReceiverMobile and ReceiverCity.
					var buyerOpenUid = string.IsNullOrEmpty(trade.BuyerOpenUid) ? (trade.BuyerNick + trade.ReceiverMobile + trade.ReceiverCity) : trade.BuyerOpenUid;
					string key = buyerOpenUid;
					if (!shopTradesMap.ContainsKey(key))
					{
						shopTradesMap[key] = new List<Trade>();
					}
					shopTradesMap[key].Add(trade);
				}

				foreach (string key in shopTradesMap.Keys)
				{
					List<Trade> list = shopTradesMap[key];
					// A buyer with a single trade has nothing to merge and is skipped.
					if (list.Count > 1)
					{
						//验证地址ID是否相同
						bool mergeOK = true;
						// Each trade's Oaid is compared with the first trade's; the first mismatch
						// marks the group and stops the scan.
						for (int i = 1; i < list.Count; i++)
						{
							if (mergeOK)
							{
								string addressId1 = list[i].Oaid + string.Empty;
								string addressId2 = list[0].Oaid + string.Empty;
								if (!addressId1.Equals(addressId2))
								{
									mergeOK = false;
									break;
								}
							}
						}
						// Only groups with differing address ids are collected; groups whose Oaids
						// all match are not sent to the merge check.
						if (!mergeOK)
						{
							mergeTradeList2.AddRange(list);
						}
					}
				}

				if (mergeTradeList2.Count > 0)
				{
					// Collected groups are checked per seller, so each CheckTradeMergeDo call
					// receives one seller's trades.
					failTradeList.AddRange(CheckTradeMergeDo(mergeTradeList2));
				}
			}

			return failTradeList;
		}

		/// <summary>
		/// 请求抖音批量查询订单接口
		/// 不支持已退款的
		/// </summary>
		/// <param name="canMergeTradeIdMap"></param>
		/// <returns></returns>
		internal static List<string> CheckTradeMergeDo(List<Trade> canMergeTradeIdMap)
		{
			// Splits the trades into batches of at most 100 and concatenates the comma-joined id
			// lists that RequestTradeMerge returns.
			List<string> failTradeList = new List<string>();
			List<List<Trade>> groupedList = new List<List<Trade>>();
			// Fewer than 100 trades form one batch. Otherwise batches are cut at 100: 250 trades
			// give 100, 100 and 50, and exactly 100 give a single batch of 100.
			if (canMergeTradeIdMap.Count < 100)
			{
				groupedList.Add(canMergeTradeIdMap);
			}
			else
			{
				//调用抖音开放平台接口单次不可超过100个
				List<Trade> tempList = new List<Trade>();
				foreach (Trade trade in canMergeTradeIdMap)
				{
					tempList.Add(trade);
					if (tempList.Count >= 100)
					{
						groupedList.Add(tempList);
						tempList = new List<Trade>();
					}
				}
				if (tempList.Count > 0)
				{
					groupedList.Add(tempList);
				}
			}

			foreach (List<Trade> list in groupedList)
			{
				// The access token comes from the first trade's seller, which relies on each batch
				// belonging to one seller.
				string sellerNick = list[0].SellerNick;
				string accessToken = Utility.GetSessionKey(sellerNick);

				string errMsg;
				// errMsg is not used here; a failed batch simply adds nothing.
				List<string> failList = RequestTradeMerge(ref accessToken, list, out errMsg);

				if (failList != null && failList.Count > 0)
				{
					failTradeList.AddRange(failList);
				}
			}
			return failTradeList;
		}

		private static List<string> RequestTradeMerge(ref string accessToken, List<Trade> list, out string errMsg)
		{
			// Sends order ids with their open address ids to order.merge and returns those
			// order_list entries that contain a comma.
			errMsg = null;
			List<string> resultList = new List<string>();
			JsonArray mergeList = new JsonArray();
			foreach (Trade trade in list)
			{
				JsonObject item = new JsonObject();
				item.Put("order_id", trade.Tid.ToString());
				item.Put("open_address_id", trade.Oaid);
				mergeList.Add(item);
			}
			JsonObject param = new JsonObject();
			param.Put("merge_list", mergeList);

			ResponseResult result = RequestApi(param, "order.merge", accessToken);
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jo = new JsonObject();
				try
				{
					jo.Import(new JsonTextReader(new StringReader(result.Text)));

					ResponseError error = ParseError(jo);
					if (error == null)
					{
						JsonObject data = null;
						if (jo.Contains("data"))
						{
							data = jo["data"] as JsonObject;
						}

						if (data != null && data.Contains("order_list"))
						{
							JsonArray errorList = data["order_list"] as JsonArray;
							for (int i = 0; i < errorList.Count; i++)
							{
								string tids = errorList.GetString(i);
								// An entry without a comma is skipped; entries with commas are
								// kept whole as joined id strings.
								if (tids.Contains(","))
								{
									resultList.Add(tids);
								}
							}
						}
					}
					else
					{
						if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
						{
							var status = AppCache.FindTaobaoStatus(11, accessToken);
							if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
							{
								if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
								{
									// RefreshToken writes its message straight into errMsg; if it
									// returns null, that message is overwritten by the API error
									// below.
									DYToken dyToken = RefreshToken(status.Nick, status.RefreshToken, out errMsg);
									if (dyToken != null)
									{
										status.SessionKey = dyToken.access_token;
										status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
										status.RefreshToken = dyToken.refresh_token;
										UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

										//重新请求一次接口
										accessToken = dyToken.access_token;
										return RequestTradeMerge(ref accessToken, list, out errMsg);
									}
								}
							}
						}
						errMsg = error.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					errMsg = ex.Message;
				}
			}

			// A non-OK HTTP status leaves errMsg null and returns the empty list.
			return resultList;
		}

		//0位置是search_index 1为手机号
		internal static string[] RequestSearchIndex(string name, string mobile, out string errMsg)
		{
			// Tries each Douyin shop account in cache order until one gives a usable answer.
			string[] values = new string[2];
			errMsg = null;
			foreach (var item in AppCache.TaobaoStatusList)
			{
				// Accounts must be platform 11, have a session key longer than 10 characters, and
				// have a refresh expiry still in the future.
				if (item.Platform == 11 && item.SessionKey.Length > 10)
				{
					if (item.RefreshExpires.CompareTo(AppCache.SystemTime) > 0)
					{
						values = RequestSearchIndex(item.SessionKey, name, mobile, out errMsg);
						// The loop stops on any index found, or on an error not mentioning
						// access_token; token errors move on to the next account.
						if (values[0] != null || values[1] != null || (errMsg != null && !errMsg.Contains("access_token")))
						{
							break;
						}
					}
				}
			}
			return values;
		}

		//0位置是search_index 1为手机号
		internal static string[] RequestSearchIndex(string accessToken, string name, string mobile, out string errMsg)
		{
			// Index 0 receives the search index for name and index 1 the one for mobile; either
			// stays null if not requested or not returned.
			errMsg = null;
			string[] values = new string[2];
			JsonArray plainTexts = new JsonArray();
			if (!string.IsNullOrEmpty(name))
			{
				JsonObject cipherInfo = new JsonObject();
				cipherInfo.Put("plain_text", name);
				// Name and mobile are sent with different encrypt_type values, and an empty
				// argument is left out of the request.
				cipherInfo.Put("encrypt_type", 2);
				plainTexts.Add(cipherInfo);
			}
			if (!string.IsNullOrEmpty(mobile))
			{
				JsonObject cipherInfo = new JsonObject();
				cipherInfo.Put("plain_text", mobile);
				cipherInfo.Put("encrypt_type", 3);
				plainTexts.Add(cipherInfo);
			}
			JsonObject param = new JsonObject();
			param.Put("plain_text_list", plainTexts);

			ResponseResult result = RequestApi(param, "order.BatchSearchIndex", accessToken);
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jo = new JsonObject();
				try
				{
					jo.Import(new JsonTextReader(new StringReader(result.Text)));

					ResponseError error = ParseError(jo);
					if (error == null)
					{
						JsonObject data = null;
						if (jo.Contains("data"))
						{
							data = jo["data"] as JsonObject;
						}
						if (data != null && data.Contains("plain_to_encrypt_index_list"))
						{
							JsonArray list = data["plain_to_encrypt_index_list"] as JsonArray;
							for (int i = 0; i < list.Count; i++)
							{
								JsonObject temp = list.GetObject(i);
								if (temp.Contains("search_index"))
								{
									string plain = GetStringValue(temp["plain"]);
									string search_index = GetStringValue(temp["search_index"]);
									// The reply is matched by comparing plain with the inputs,
									// name first; if name and mobile are equal, only index 0 is
									// filled.
									if (plain.Equals(name))
									{
										values[0] = search_index;
									}
									else if (plain.Equals(mobile))
									{
										values[1] = search_index;
									}
								}
							}
						}
					}
					else
					{
						if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
						{
							var status = AppCache.FindTaobaoStatus(11, accessToken);
							if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
							{
								if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
								{
									DYToken dyToken = RefreshToken(status.Nick, status.RefreshToken, out errMsg);
									if (dyToken != null)
									{
										status.SessionKey = dyToken.access_token;
										status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
										status.RefreshToken = dyToken.refresh_token;
										UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

										//重新请求一次接口
										accessToken = dyToken.access_token;
										return RequestSearchIndex(accessToken, name, mobile, out errMsg);
									}
								}
							}
						}
						errMsg = error.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					errMsg = ex.Message;
				}
			}

			return values;
		}

		//transform_text 必须加密  cipher_text都要加密
		internal static List<long> QueryTradeIdWithReceiver(int post_type, string post_receiver)
		{
			// Gathers order ids from every Douyin account whose refresh token has not expired;
			// per-account errors are discarded.
			List<long> tids = new List<long>();
			if (AppCache.TaobaoStatusList == null)
				return tids;
			foreach (var item in AppCache.TaobaoStatusList)
			{
				if (item.Platform == 11 && !string.IsNullOrEmpty(item.RefreshToken))
				{
					if (AppCache.SystemTime.CompareTo(item.RefreshExpires) < 0)
					{
						string errMsg = null;
						// Ids from different shops are appended without removing duplicates.
						List<long> tidList = DouYinUtil.RequestTidsByReceivers(item.SessionKey, post_type, post_receiver, out errMsg);
						tids.AddRange(tidList);
					}
				}
			}

			return tids;
		}

		//transform_text 必须加密  cipher_text都要加密
		internal static List<long> QueryTradeIdWithReceiver(string sellerNick, int post_type, string post_receiver, out string errorMsg)
		{
			// Searches only the given seller's shop using its stored session key.
			string accessToken = Utility.GetSessionKey(sellerNick);
			List<long> tids = DouYinUtil.RequestTidsByReceivers(accessToken, post_type, post_receiver, out errorMsg);
			if (errorMsg == null && tids.Count <= 0)
			{
				// The -1 entry lets callers tell "searched, nothing found" apart from an error,
				// where errorMsg is set.
				tids.Add(-1);//表示无结果
			}
			return tids;
		}

		internal static List<long> RequestTidsByReceivers(string accessToken, int post_type, string post_receiver, out string errMsg)
		{
			errMsg = null;
			List<long> tids = new List<long>();
			// Comma-separated receivers are searched one at a time and their ids concatenated.
			List<string> receiverList = SplitString(post_receiver);
			foreach (var receiver in receiverList)
			{
				// The token is passed by ref so a refresh during one receiver's search carries
				// over to the next; errMsg ends up holding only the last receiver's result.
				tids.AddRange(RequestTidsByReceiver(ref accessToken, post_type, receiver, out errMsg));
			}
			return tids;
		}

		internal static List<long> RequestTidsByReceiver(ref string accessToken, int post_type, string post_receiver, out string errMsg)
		{
			// Pages through order.searchByReceiver 100 orders at a time, starting at page 0.
			errMsg = null;
			List<long> tids = new List<long>();

			//抖音的分页不知道了每页至多100的话 数据量还是很难查的
			int total = int.MaxValue;
			// total starts at int.MaxValue as a "not yet known" marker and is replaced by the
			// first reply's total.
			int page = 0;
			JsonObject param = new JsonObject();
			param.Put("post_type", post_type);
			param.Put("post_receiver", post_receiver);
			param.Put("size", 100);
			// The loop ends when the collected count reaches total, a page returns fewer than 100
			// orders, or an error occurs.
			while (tids.Count < total)
			{
				param.Put("page", page);
				ResponseResult result = RequestApi(param, "order.searchByReceiver", accessToken);
				if (result.Status.Equals(HttpStatusCode.OK))
				{
					JsonObject jo = new JsonObject();
					try
					{
						jo.Import(new JsonTextReader(new StringReader(result.Text)));

						ResponseError error = ParseError(jo);
						if (error == null)
						{
							JsonObject data = null;
							if (jo.Contains("data"))
							{
								data = jo["data"] as JsonObject;
							}
							if (data != null)
							{
								// The total is read only from the first successful page.
								if (total == int.MaxValue)
								{
									total = GetIntValue(data["total"]);
								}
								if (data.Contains("shop_order_list"))
								{
									JsonArray list = data["shop_order_list"] as JsonArray;
									for (int i = 0; i < list.Count; i++)
									{
										JsonObject temp = list.GetObject(i);
										if (temp.Contains("order_id"))
										{
											string order_id = GetStringValue(temp["order_id"]);
											tids.Add(Utility.ParseLong(order_id));
										}
									}
									// With total 250, pages 0 and 1 add 100 each and page 2 adds
									// 50, which is under 100 and ends the loop.
									if(list.Count < 100)
                                    {
										break;
                                    }
								}
							}
							// The page advances only after a reply without an API error.
							page++;
						}
						else
						{
							if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
							{
								var status = AppCache.FindTaobaoStatus(11, accessToken);
								if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
								{
									if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
									{
										DYToken dyToken = RefreshToken(status.Nick, status.RefreshToken, out errMsg);
										if (dyToken != null)
										{
											status.SessionKey = dyToken.access_token;
											status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
											status.RefreshToken = dyToken.refresh_token;
											UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

											//重新请求一次接口
											accessToken = dyToken.access_token;
											// The retry starts again from page 0, and the ids
											// collected before the refresh are dropped in favour
											// of the new call's result.
											return RequestTidsByReceiver(ref accessToken, post_type, post_receiver, out errMsg);
										}
									}
								}
							}
							errMsg = error.Message;
							// An API error stops paging, but ids already gathered are still
							// returned.
							break;
						}
					}
					catch (Exception ex)
					{
						Utility.WriteLine(ex.ToString());
						errMsg = ex.Message;
						break;
					}
				}
				else
				{
					errMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
					break;
				}
			}

			return tids;
		}

		private static List<string> SplitString(string keys)
		{
			// Accepts both full-width and ASCII commas; for "a， b,," the result is "a" and " b".
			List<string> keyList = new List<string>();
			if (!string.IsNullOrEmpty(keys))
			{
				keys = keys.Replace("，", ",");
				string[] split = keys.Split(',');
				foreach (var item in split)
				{
					if (item.Trim().Length > 0)
					{
						// Blank pieces are dropped, but kept pieces are not trimmed, so
						// surrounding spaces reach the API.
						keyList.Add(item);
					}
				}
			}

			return keyList;
		}

		/// <summary>
		/// 电子面单下单接口
		/// https://op.jinritemai.com/docs/api-docs/21/978
		/// </summary>
		/// <param name="accessToken"></param>
		/// <param name="data"></param>
		/// <param name="errorMsg"></param>
		/// <returns></returns>
		public static JsonArray PostWaybillCreate(string accessToken, JsonObject data, JsonObject extend, out string errorMsg)
		{
			// The result starts as an empty array, so even on failure callers get a non-null list
			// unless a cast below yields null.
			JsonArray list = new JsonArray();
			errorMsg = null;
			ResponseResult result = RequestApi(data, "logistics.newCreateOrder", accessToken, extend);
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jo = new JsonObject();
				try
				{
					jo.Import(new JsonTextReader(new StringReader(result.Text)));
					ResponseError error = ParseError(jo);
					if (error == null)
					{
						if (jo.Contains("data"))
						{
							JsonObject jo2 = jo["data"] as JsonObject;
							// Waybill results come from ebill_infos; the as-cast may give null,
							// which the checks below allow for.
							if (jo2.Contains("ebill_infos"))
							{
								list = jo2["ebill_infos"] as JsonArray;
							}
							// Per-order error objects from err_infos are appended to the same
							// array, so callers receive successes and failures mixed together.
							if (jo2.Contains("err_infos"))
							{
								JsonArray errInfos = jo2["err_infos"] as JsonArray;
								for (int i = 0; i < errInfos.Count; i++)
								{
									if (list == null)
									{
										list = new JsonArray();
									}
									list.Add(errInfos.GetObject(i));
								}
							}

						}
						// An empty or missing result is reported as an error even though the API
						// returned no error.
						if (list == null || list.Count <= 0)
						{
							errorMsg = "下单异常，返回结果为空";
						}
					}
					else
					{
						if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
						{
							var status = AppCache.FindTaobaoStatus(11, accessToken);
							if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
							{
								// The refresh and retry happen only when extend is null; calls
								// with extend just return the token error.
								if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0 && extend == null)
								{
									string refreshMsg = null;
									DYToken dyToken = RefreshToken(status.Nick, status.RefreshToken, out refreshMsg);
									if (dyToken != null)
									{
										status.SessionKey = dyToken.access_token;
										status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
										status.RefreshToken = dyToken.refresh_token;
										UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

										//重新请求一次接口
										accessToken = dyToken.access_token;
										return PostWaybillCreate(accessToken, data, extend, out errorMsg);
									}
								}
							}
						}
						// This one service-code error is replaced with a readable message before
						// being returned.
						if (error.Message.Contains("not_support_serviceCode_SVC-WBHOMEDELIVERY"))
						{
							error.Message = "快递尚未支持音尊达服务";
						}
						errorMsg = error.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					errorMsg = ex.Message;
				}
			}
			else
			{
				errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
			}
			return list;
		}

		/// <summary>
		/// 电子面单修改接口
		/// https://op.jinritemai.com/docs/api-docs/21/977
		/// </summary>
		/// <param name="accessToken"></param>
		/// <param name="data"></param>
		/// <param name="errorMsg"></param>
		/// <returns></returns>
		public static JsonObject PostWaybillUpdate(string accessToken, JsonObject data, JsonObject extend, out string errorMsg)
		{
			// Returns the reply's data object, or null when the call fails or the reply has no
			// data.
			JsonObject list = null;
			errorMsg = null;
			ResponseResult result = RequestApi(data, "logistics.updateOrder", accessToken, extend);
			if (result.Status.Equals(HttpStatusCode.OK))
			{
				JsonObject jo = new JsonObject();
				try
				{
					jo.Import(new JsonTextReader(new StringReader(result.Text)));
					ResponseError error = ParseError(jo);
					if (error == null)
					{
						if (jo.Contains("data"))
						{
							// The as-cast gives null if data is not an object, which the caller
							// sees the same as a missing result.
							list = jo["data"] as JsonObject;
						}
					}
					else
					{
						if ((error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) )
						{
							var status = AppCache.FindTaobaoStatus(11, accessToken);
							if ((status != null && !string.IsNullOrEmpty(status.RefreshToken)) )
							{
								if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0 && extend == null)
								{
									string refreshMsg = null;
									DYToken dyToken = RefreshToken(status.Nick, status.RefreshToken, out refreshMsg);
									if (dyToken != null)
									{
										status.SessionKey = dyToken.access_token;
										status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
										status.RefreshToken = dyToken.refresh_token;
										UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);

										//重新请求一次接口
										accessToken = dyToken.access_token;
										return PostWaybillUpdate(accessToken, data, extend, out errorMsg);
									}
								}
							}
						}
						errorMsg = error.Message;
					}
				}
				catch (Exception ex)
				{
					Utility.WriteLine(ex.ToString());
					errorMsg = ex.Message;
				}
			}
			else
			{
				errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
			}
			// On any failure the null result comes with errorMsg set.
			return list;
		}

	}
}
