/*
 * Pushes the computed stock of one stock record to one shop on one of several online platforms and
 * returns result text keyed by "ROOT" when the record has no per-spec breakdown, or by each spec
 * key otherwise. Each platform method first takes the shop's cached login status from AppCache,
 * rejects a missing status or a short session key, and requires a non-blank OuterId. It then finds
 * the platform items or SKUs for that code, turns the record's totals into a target with
 * CalculateFinalStock, submits it, and records success or failure text. The Taobao, Youzan, JD and
 * Pinduoduo paths pass the computed quantity itself, while the Alibaba path reads live amounts and
 * sends the difference. Utility.EnableSkuMode, read once per call, decides whether specs are
 * matched by SKU code or by spec properties.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Web;
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders.Entities;
using Jayrock.Json;
namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSynctotaobao : Form
    {
        /// <summary>
        /// Syncs one record to a Taobao shop through the Top API. It starts from a generic failure
        /// result and returns early with a replaced result when the login status is missing, the
        /// session key is too short, the code is blank, or no item matches. Otherwise it writes a
        /// ROOT entry for whole-product records or one entry per spec key.
        /// </summary>
        private Dictionary<string, string> SyncStockToTaobaoShop(string shopNick, SyncStockEntity stock)
        {
            // Generic failure result used as the base; the ROOT or per-spec entries written below
            // replace its entries, and early exits replace the whole dictionary.
            Dictionary<string, string> dic = SetSyncResult(stock, "同步失败.");

            // Login status is cached per shop nick; null means the shop has no active login, so
            // nothing is sent.
            TaobaoStatus ts = AppCache.FindTaobaoStatus(shopNick);
            if (ts == null)
            {
                dic = SetSyncResult(stock, "失败:登录已过期，请重新登录");

                return dic;
            }
            string[] keys = null;
            // An AppKey longer than five characters after trimming means the shop carries its own
            // app credentials; otherwise the default key from settings and Utility.TOP_APPSECRET
            // are paired with the shop's session key. Either way keys is [appKey, appSecret,
            // sessionKey], the order RequestTaobaoItem and the submit calls receive.
            if (ts.AppKey.Trim().Length > 5)
            {
                keys = new string[] { ts.AppKey, ts.AppSecret, ts.SessionKey };
            }
            else
            {
                keys = new string[] { Evmenia.DranoNo.Windows.Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, ts.SessionKey };
            }
            // keys[2] is the session key; fewer than 10 characters counts as a lapsed
            // authorization, and the user is told to log in with this shop nick to renew it.
            if (keys[2].Length < 10)
            {
                dic = SetSyncResult(stock, "失败:授权失效，请用“" + shopNick + "”登录淘宝，进入已订购服务中启动银狐来续期授权");

                return dic;
            }
            // A blank OuterId cannot be matched to any item, so it falls to the missing-code
            // result at the end.
            if (stock.OuterId.Trim().Length > 0)
            {
                // Read once so every spec in this call uses the same matching mode: by SKU code
                // when enabled, by spec properties otherwise.
                bool skuMode = Utility.EnableSkuMode;
                string msg = null;
                // Looks up the shop's items by the outer code; a null list sends control to the
                // component and error handling below, with msg carrying the request's error text
                // if there was one.
                List<Top.Api.Domain.Item> items = RequestTaobaoItem(keys, ts.Nick, stock.OuterId, out msg);
                if (items != null)
                {
                    // Null Stocks means the record has no per-spec breakdown; the whole-product
                    // total then goes to each matched item and is reported under ROOT.
                    if (stock.Stocks == null)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (Top.Api.Domain.Item item in items)
                        {
                            // IsFenxiao == 1 marks a consignment item whose stock may not be
                            // changed, so it is reported and left untouched.
                            if (item.IsFenxiao == 1)
                            {
                                sb.Append("失败:代销禁改库存");
                            }
                            else if (item.Skus != null)
                            {
                                // An item with SKUs cannot take one whole-product total, so it is
                                // reported as a product mismatch.
                                sb.Append("失败:产品不匹配");
                            }
                            else
                            {
                                // TbVirtualNum is held as text and must parse as an integer;
                                // int.Parse throws otherwise, ending the whole call.
                                // CalculateFinalStock combines the total, virtual and locked
                                // counts into the quantity sent.
                                int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                    int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                                // SKU id 0 addresses the item as a whole; a null return means
                                // success, any other string is the error text shown to the user.
                                string result = SubmitItemStockNum(keys, item.NumIid, 0, outerStockNum, item.ApproveStatus);
                                if (result == null)
                                {
                                    // The computed value is submitted as is, but the message never
                                    // shows a negative stock: a computed -3 is reported as 0.
                                    sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                }
                                else
                                {
                                    sb.Append("同步失败:" + result);
                                }
                            }
                            // Each item's result ends with a comma, so two matched items give text
                            // such as "成功,当前库存:5,失败:产品不匹配,".
                            sb.Append(",");
                        }
                        dic["ROOT"] = sb.ToString();

                        return dic;
                    }
                    else
                    {
                        // Each spec key gets its own result string built from every matched item;
                        // the key is passed on to CalculateFinalStock and to GetTaobaoItemSkus for
                        // matching.
                        foreach (string color in stock.Stocks.Keys)
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (Top.Api.Domain.Item item in items)
                            {
                                if (item.IsFenxiao == 1)
                                {
                                    sb.Append("失败:代销禁改库存");
                                }
                                else if (stock.OneSku && item.Skus == null)
                                {
                                    // A single-spec record paired with an item without SKUs
                                    // updates the item as a whole using that spec's values: index
                                    // 0 as the total, 1 as the virtual count, 2 as the locked
                                    // count, the same positions as in the whole-product call.
                                    int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, color, stock.Stocks[color][0],
                                        (int)stock.Stocks[color][1], stock.Stocks[color][2]);
                                    string result = SubmitItemStockNum(keys, item.NumIid, 0, outerStockNum, item.ApproveStatus);
                                    if (result == null)
                                    {
                                        sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                    }
                                    else
                                    {
                                        sb.Append("同步失败:" + result);
                                    }
                                }
                                else
                                {
                                    // Picks the item's SKUs that match this spec key, by SKU code
                                    // or by properties depending on skuMode; null or empty means
                                    // no match.
                                    List<Top.Api.Domain.Sku> skus = GetTaobaoItemSkus(item, color, skuMode);
                                    if (skus != null && skus.Count > 0)
                                    {
                                        // Computed once per spec and written to every matched SKU,
                                        // so two SKUs matching the same key both receive the same
                                        // quantity.
                                        int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, color, stock.Stocks[color][0],
                                            (int)stock.Stocks[color][1], stock.Stocks[color][2]);
                                        foreach (Top.Api.Domain.Sku sku in skus)
                                        {
                                            // SKU-level updates go through SubmitItemStockNum21169
                                            // with the SKU id, whole-item updates through
                                            // SubmitItemStockNum with 0; both return null on
                                            // success.
                                            string result = SubmitItemStockNum21169(keys, item.NumIid, sku.SkuId, outerStockNum, item.ApproveStatus);
                                            if (result == null)
                                            {
                                                sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                            }
                                            else
                                            {
                                                sb.Append("同步失败:" + result);
                                            }
                                        }
                                    }
                                    else if (skuMode)
                                    {
                                        // The failure text names what was compared, SKU code or
                                        // spec, so the user can tell which mode missed.
                                        sb.Append("失败:SKU编码不匹配");
                                    }
                                    else
                                    {
                                        sb.Append("失败:规格不匹配");
                                    }
                                }
                                sb.Append(",");
                            }
                            // Assigning by key adds or replaces the entry for this spec, one per
                            // spec key in Stocks.
                            dic[color] = sb.ToString();
                        }
                        return dic;
                    }
                }
                else
                {
                    
                    // With no item found for the code, a component record searches SKUs whose own
                    // outer code equals it and updates each with the whole-product total; approve
                    // status is passed as null because no item record was read.
                    if (items == null && stock.IsComponent == 1)
                    {
                        List<Top.Api.Domain.Sku> skus = GetSkusWithOuterId(keys, stock.OuterId);
                        if (skus == null || skus.Count <= 0)
                        {
                            dic = SetSyncResult(stock, "失败:编码不匹配");
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                            foreach (Top.Api.Domain.Sku sku in skus)
                            {
                                // Each SKU carries its own NumIid, so SKUs under different items
                                // are updated in turn; their results are concatenated into ROOT
                                // without separators.
                                string result = SubmitItemStockNum21169(keys, sku.NumIid, sku.SkuId, outerStockNum, null);
                                if (result == null)
                                {
                                    sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                }
                                else
                                {
                                    sb.Append("同步失败:" + result);
                                }
                            }
                            dic["ROOT"] = sb.ToString();
                        }
                        return dic;
                    }

                    // msg holds the item request's error text; when it is null the lookup simply
                    // found nothing, reported as a code mismatch.
                    if (msg != null)
                    {
                        dic = SetSyncResult(stock, "失败:" + msg);

                        return dic;
                    }
                    else
                    {
                        dic = SetSyncResult(stock, "失败:编码不匹配");

                        return dic;
                    }
                }


            }
            else
            {
                dic = SetSyncResult(stock, "失败:缺失编码");

                return dic;
            }
        }

        /// <summary>
        /// Syncs one record to a JD shop without searching items remotely first. The whole-product
        /// case and SKU mode send stock keyed by a code string, while spec-property mode resolves
        /// JD SKU ids from product references stored for this shop.
        /// </summary>
        private Dictionary<string, string> SyncStockToJDPlatform(string shopNick, SyncStockEntity stock)
        {
            Dictionary<string, string> dic = SetSyncResult(stock, "同步失败.");

            TaobaoStatus ts = AppCache.FindTaobaoStatus(shopNick);
            if (ts == null)
            {
                dic = SetSyncResult(stock, "失败:登录已过期，请重新登录");

                return dic;
            }
            // A null session key or one shorter than 10 characters counts as a lapsed
            // authorization.
            if (ts.SessionKey == null || ts.SessionKey.Length < 10)
            {
                dic = SetSyncResult(stock, "失败:授权失效，请用“" + shopNick + "”登录京东授权");

                return dic;
            }

            if (stock.OuterId.Trim().Length > 0)
            {
                bool skuMode = Utility.EnableSkuMode;

                // Whole-product case: the target is computed from the record's totals and sent
                // under the trimmed outer code, with the outcome stored in ROOT.
                if (stock.Stocks == null)
                {
                    string itemMsg = null;
                    int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                    int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                    // Negative targets are clamped to 0 before submission here, so the platform
                    // never receives a negative count.
                    if (outerStockNum < 0)
                    {
                        outerStockNum = 0;
                    }
                    // This overload takes the code as a string; a null result means success.
                    string result = SubmitJDStockNum(ts.SessionKey, stock.OuterId.Trim(), outerStockNum);
                    if (result == null)
                    {
                        itemMsg = "成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum);
                    }
                    else
                    {
                        itemMsg = "同步失败:" + result;
                    }
                    dic["ROOT"] = itemMsg;

                    return dic;
                }
                else
                {
                    // In SKU mode each spec key is itself sent as the SKU code, so keys must equal
                    // the codes set up on the platform.
                    if (skuMode)
                    {
                        foreach (string color in stock.Stocks.Keys)
                        {
                            string skuMsg = null;
                            int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, color, stock.Stocks[color][0],
                                (int)stock.Stocks[color][1], stock.Stocks[color][2]);
                            if (outerStockNum < 0)
                            {
                                outerStockNum = 0;
                            }
                            string result = SubmitJDStockNum(ts.SessionKey, color, outerStockNum);
                            if (result == null)
                            {
                                skuMsg = "成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum);
                            }
                            else
                            {
                                skuMsg = "同步失败:" + result;
                            }
                            dic[color] = skuMsg;
                        }
                    }
                    else
                    {
                        // Spec-property mode: references stored for this shop and code give
                        // candidate SKUs, each with SkuName property JSON and a SkuId.
                        List<Evmenia.DranoNo.Windows.Entities.ProductReference> matchedPrs = Evmenia.DranoNo.Windows.Dbase.ProductReferenceManager.FindSkus(shopNick, stock.OuterId);
                        if (matchedPrs.Count > 0)
                        {
                            foreach (string specProps in stock.Stocks.Keys)
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (Evmenia.DranoNo.Windows.Entities.ProductReference pr in matchedPrs)
                                {
                                    // References without a SkuName have no properties to compare
                                    // and are skipped without a message.
                                    if (!string.IsNullOrEmpty(pr.SkuName))
                                    {
                                        JsonObject prSkuItems = new JsonObject();
                                        try
                                        {
                                            // SkuName must be a JSON object; a parse failure
                                            // throws into the catch below, which logs it and skips
                                            // only this reference.
                                            prSkuItems.Import(new JsonTextReader(new StringReader(pr.SkuName)));
                                            List<string> propValues = new List<string>();
                                            foreach (string propName in prSkuItems.Names)
                                            {
                                                // Each property value becomes "=value,", so
                                                // {"color":"red","size":"L"} yields ["=red,",
                                                // "=L,"]; the spec key likewise gets a trailing
                                                // comma before FuzzyMatchProperties compares them.
                                                propValues.Add("=" + prSkuItems[propName].ToString() + ",");
                                            }
                                            bool fuzzyMatched = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", propValues);
                                            if (fuzzyMatched)
                                            {
                                                // Every reference that matches a spec gets the same
                                                // quantity, so one spec can update several JD SKUs.
                                                int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, specProps, stock.Stocks[specProps][0],
                                                        (int)stock.Stocks[specProps][1], stock.Stocks[specProps][2]);
                                                if (outerStockNum < 0)
                                                {
                                                    outerStockNum = 0;
                                                }
                                                // This overload sends by SKU id; pr.SkuId is text
                                                // and long.Parse throws on non-numeric text, which
                                                // the catch logs before moving to the next
                                                // reference.
                                                string result = SubmitJDStockNum(ts.SessionKey, long.Parse(pr.SkuId), outerStockNum);
                                                if (result == null)
                                                {
                                                    // Results for one spec are joined with ";" as each
                                                    // matching reference is processed.
                                                    sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum)+";");
                                                }
                                                else
                                                {
                                                    sb.Append("同步失败:" + result + ";");
                                                }
                                            }
                                        }
                                        catch (Exception ex) { Utility.WriteLine(ex.ToString()); }
                                    }
                                }
                                // An empty builder means no reference matched this spec, including
                                // when every candidate failed to parse.
                                if (sb.Length <= 0)
                                {
                                    dic[specProps] = "同步失败:规格不匹配";
                                }
                                else
                                {
                                    dic[specProps] = sb.ToString();
                                }
                            }
                        }
                        else
                        {
                            // Without stored references for the code no JD SKU id can be resolved,
                            // so the whole record fails with an article-number mismatch.
                            dic = SetSyncResult(stock, "同步失败:货号不匹配");
                        }
                    }
                    return dic;
                }


            }
            else
            {
                dic = SetSyncResult(stock, "失败:缺失编码");

                return dic;
            }
        }

        /// <summary>
        /// Syncs one record to an Alibaba shop. Item ids come from references stored for the code,
        /// current amounts are read live with RequestOfferSkuList, and each request carries the
        /// difference between the computed target and the amount the platform reports.
        /// </summary>
        private Dictionary<string, string> SyncStockToAlibabaPlatform(string shopNick, SyncStockEntity stock)
        {
            // The base message is empty here, unlike the other platform methods; the per-spec
            // branches below append with +=, so their text builds on whatever SetSyncResult put in
            // each entry.
            Dictionary<string, string> dic = SetSyncResult(stock, string.Empty);
            TaobaoStatus ts = AppCache.FindTaobaoStatus(shopNick);
            if (ts == null)
            {
                dic = SetSyncResult(stock, "失败:登录已过期，请重新登录");

                return dic;
            }
            if (ts.SessionKey == null || ts.SessionKey.Length < 10)
            {
                // The message shows the shop nick without its first two characters.
                dic = SetSyncResult(stock, "失败:授权失效，请用“" + shopNick.Substring(2) + "”登录阿里巴巴，进入已订购服务中启动银狐来续期授权");

                return dic;
            }

            if (stock.OuterId.Trim().Length > 0)
            {
                bool skuMode = Utility.EnableSkuMode;
                // Item ids are read from stored product references for this shop and code, not
                // searched on the platform.
                List<long> itemIds = Evmenia.DranoNo.Windows.Dbase.ProductReferenceManager.FindItemIds(shopNick, stock.OuterId);
                if (itemIds.Count <= 0)
                {
                    // With no item id for the code, a component record is looked up by SKU code
                    // among the stored references instead.
                    if (stock.IsComponent == 1)
                    {
                        List<Evmenia.DranoNo.Windows.Entities.ProductReference> matchedPrs = Evmenia.DranoNo.Windows.Dbase.ProductReferenceManager.FindSkusBySkuCode(shopNick, stock.OuterId);
                        if (matchedPrs == null || matchedPrs.Count <= 0)
                        {
                            dic = SetSyncResult(stock, "失败:货号不匹配");
                        }
                        else
                        {
                            string msg = string.Empty;
                            foreach (Evmenia.DranoNo.Windows.Entities.ProductReference pr in matchedPrs)
                            {
                                // The live SKU list of the referenced item supplies the current
                                // Amount; it is only searched when non-empty and its first entry
                                // carries a SkuId.
                                List<Evmenia.DranoNo.Windows.Entities.ProductReference> skus = AlibabaUtil.RequestOfferSkuList(shopNick, ts.SessionKey, pr.ItemId);
                                if (skus.Count > 0 && skus[0].SkuId != null)
                                {
                                    Evmenia.DranoNo.Windows.Entities.ProductReference matchedSkus = null;
                                    foreach (Evmenia.DranoNo.Windows.Entities.ProductReference sp in skus)
                                    {
                                        // The stored SkuId is compared exactly with each live SKU
                                        // id, and the first equal one is used.
                                        if (sp.SkuId.Equals(pr.SkuId))
                                        {
                                            matchedSkus = sp;
                                            break;
                                        }
                                    }

                                    if (matchedSkus != null)
                                    {
                                        long outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                    int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                                        if (outerStockNum < 0)
                                        {
                                            outerStockNum = 0;
                                        }
                                        // The change is incremental: with a target of 12 and a
                                        // live amount of 8 it is +4; with a target of 3 it is -5.
                                        long itemStockChange = outerStockNum - matchedSkus.Amount;
                                        JsonArray skuV2Array = new JsonArray();
                                        // A zero change adds no SKU entry and leaves the array
                                        // empty, yet the request below is still sent with an item
                                        // change of 0.
                                        if (itemStockChange != 0)
                                        {
                                            JsonObject skuV2 = new JsonObject();
                                            skuV2.Put("skuId", matchedSkus.SkuId);
                                            skuV2.Put("stockChange", itemStockChange);
                                            skuV2Array.Add(skuV2);
                                        }
                                        // The same difference is passed as the item-level change
                                        // and inside the SKU entry; a null or empty result means
                                        // success.
                                        string result = AlibabaUtil.IncrementModifyStockV2(ts.SessionKey, matchedSkus.ItemId, itemStockChange, skuV2Array);
                                        if (string.IsNullOrEmpty(result))
                                        {
                                            msg += "成功,当前库存:" + outerStockNum+";";
                                        }
                                        else
                                        {
                                            msg += "同步失败:" + result + ";";
                                        }
                                    }
                                }
                            }
                            // An empty msg means no reference led to a matching live SKU, reported
                            // as an article-number mismatch.
                            if (msg.Length <= 0)
                            {
                                dic = SetSyncResult(stock, "失败:货号不匹配");
                            }
                            else
                            {
                                dic = SetSyncResult(stock, msg);
                            }
                        }

                        return dic;
                    }
                    // Non-component records without any item id fail here and reach the single
                    // return at the end.
                    dic = SetSyncResult(stock, "失败:货号不匹配");
                }
                else if (stock.Stocks == null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (long itemId in itemIds)
                    {
                        List<Evmenia.DranoNo.Windows.Entities.ProductReference> skus = AlibabaUtil.RequestOfferSkuList(shopNick, ts.SessionKey, itemId);
                        // Only offers whose live list has exactly one entry are updated; offers
                        // with more entries are skipped silently, and if none qualified ROOT
                        // reports a product mismatch.
                        if (skus.Count > 0 && skus.Count == 1)
                        {
                            long outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                    int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                            if (outerStockNum < 0)
                            {
                                outerStockNum = 0;
                            }
                            long itemStockChange = outerStockNum - skus[0].Amount;
                            string result = null;
                            // An entry without a SkuId is changed at item level with no SKU array;
                            // otherwise the single SKU is addressed by id with the same
                            // difference.
                            if (string.IsNullOrEmpty(skus[0].SkuId))
                            {
                                result = AlibabaUtil.IncrementModifyStockV2(ts.SessionKey, itemId, itemStockChange, null);
                            }
                            else
                            {
                                JsonArray skuV2Array = new JsonArray();
                                if (itemStockChange != 0)
                                {
                                    JsonObject skuV2 = new JsonObject();
                                    skuV2.Put("skuId", skus[0].SkuId);
                                    skuV2.Put("stockChange", itemStockChange);
                                    skuV2Array.Add(skuV2);
                                }
                                result = AlibabaUtil.IncrementModifyStockV2(ts.SessionKey, itemId, itemStockChange, skuV2Array);
                            }

                            if (string.IsNullOrEmpty(result))
                            {
                                sb.Append("成功,当前库存:" + outerStockNum);
                            }
                            else
                            {
                                sb.Append("同步失败:" + result);
                            }
                            sb.Append(";");
                        }
                    }

                    if (sb.Length > 0)
                    {
                        dic["ROOT"] = sb.ToString();
                    }
                    else
                    {
                        dic["ROOT"] = "失败:产品不匹配";
                    }
                }
                else
                {
                    // Per-spec case: each stored item id is handled in turn, so a spec key
                    // collects one appended segment per item.
                    foreach (long itemId in itemIds)
                    {
                        List<Evmenia.DranoNo.Windows.Entities.ProductReference> skus = AlibabaUtil.RequestOfferSkuList(shopNick, ts.SessionKey, itemId);
                        // An item whose list has one entry without a SkuId, paired with a record
                        // holding exactly one spec, is changed at item level using that spec's
                        // values.
                        if (skus.Count == 1 && skus[0].SkuId == null && stock.Stocks.Count == 1)
                        {
                            foreach (string specProps in stock.Stocks.Keys)
                            {
                                long outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, specProps, stock.Stocks[specProps][0],
                                    (int)stock.Stocks[specProps][1], stock.Stocks[specProps][2]);
                                if (outerStockNum < 0)
                                {
                                    outerStockNum = 0;
                                }
                                long itemStockChange = outerStockNum - skus[0].Amount;
                                string result = AlibabaUtil.IncrementModifyStockV2(ts.SessionKey, itemId, itemStockChange, null);
                                if (string.IsNullOrEmpty(result))
                                {
                                    dic[specProps] += "成功,当前库存:" + outerStockNum + ";";
                                }
                                else
                                {
                                    dic[specProps] += "同步失败:" + result + ";";
                                }
                            }
                        }
                        else
                        {
                            JsonArray skuV2Array = new JsonArray();
                            // skuV2Array collects this item's non-zero SKU changes and finalStocks
                            // keeps each included spec's target, so the single batched request
                            // below can be reported back per spec.
                            Dictionary<string, long> finalStocks = new Dictionary<string, long>();
                            foreach (string specProps in stock.Stocks.Keys)
                            {
                                long outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, specProps, stock.Stocks[specProps][0],
                                    (int)stock.Stocks[specProps][1], stock.Stocks[specProps][2]);
                                if (outerStockNum < 0)
                                {
                                    outerStockNum = 0;
                                }
                                Evmenia.DranoNo.Windows.Entities.ProductReference matchedSku = GetAlibabaSkus(skus, specProps, skuMode);
                                if (matchedSku != null)
                                {
                                    long skuStockChange = outerStockNum - matchedSku.Amount;
                                    // A spec already at its target needs no request; it is
                                    // reported as success at once and kept out of the batch and
                                    // finalStocks.
                                    if (skuStockChange == 0)
                                    {
                                        dic[specProps] += "成功,当前库存:" + outerStockNum + ";";
                                        continue;
                                    }
                                    JsonObject skuV2 = new JsonObject();
                                    skuV2.Put("skuId", matchedSku.SkuId);
                                    skuV2.Put("stockChange", skuStockChange);
                                    skuV2Array.Add(skuV2);
                                    finalStocks[specProps] = outerStockNum;
                                }
                                else if (skuMode)
                                {
                                    dic[specProps] += "同步失败:SKU编码不匹配;";
                                }
                                else
                                {
                                    dic[specProps] += "同步失败:规格不匹配;";
                                }
                            }
                            if (skuV2Array.Count > 0)
                            {
                                // One request per item carries every SKU change with an item-level
                                // change of 0; it is skipped when no spec needed a change.
                                string result = AlibabaUtil.IncrementModifyStockV2(ts.SessionKey, itemId, 0, skuV2Array);
                                if (string.IsNullOrEmpty(result))
                                {
                                    // The batch succeeds or fails as a whole, so each spec in it
                                    // gets the same outcome; specs that matched no SKU already
                                    // hold their mismatch text.
                                    foreach (string specProps in finalStocks.Keys)
                                    {
                                        dic[specProps] += "成功,当前库存:" + finalStocks[specProps] + ";";
                                    }
                                }
                                else
                                {
                                    foreach (string specProps in finalStocks.Keys)
                                    {
                                        dic[specProps] += "同步失败:" + result + ";";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                dic = SetSyncResult(stock, "失败:缺失编码");
            }

            return dic;
        }

        /// <summary>
        /// Syncs one record to a Youzan shop along the Taobao flow: items are found by code,
        /// whole-product totals go to items without SKUs, spec values go to matching SKUs, and a
        /// component record falls back to a SKU search by code. The computed quantity itself is
        /// passed to YouZanUtil.UpdateQuantity, not a difference.
        /// </summary>
        private Dictionary<string, string> SyncStockToYZPlatform(string shopNick, SyncStockEntity stock)
        {
            Dictionary<string, string> dic = SetSyncResult(stock, "同步失败.");

            TaobaoStatus ts = AppCache.FindTaobaoStatus(shopNick);
            if (ts == null)
            {
                dic = SetSyncResult(stock, "失败:登录已过期，请重新登录");

                return dic;
            }
            if (ts.SessionKey == null || ts.SessionKey.Length < 10)
            {
                dic = SetSyncResult(stock, "失败:授权失效，请用“" + shopNick + "”登录有赞授权");

                return dic;
            }

            if (stock.OuterId.Trim().Length > 0)
            {
                bool skuMode = Utility.EnableSkuMode;
                string msg = null;
                // msg receives the search's error text; later calls reuse the variable, and it is
                // read only when no item was found.
                List<Top.Api.Domain.Item> items = YouZanUtil.RequestItemsByCode(ts.SessionKey, stock.OuterId, out msg);
                if (items != null && items.Count > 0)
                {
                    // Items listed without Skus are re-read one at a time with RequestItem and
                    // take its Skus and ApproveStatus, so the Skus == null checks below see the
                    // detail record whenever one came back; a null detail leaves the listing
                    // values in place.
                    foreach (Top.Api.Domain.Item item in items)
                    {
                        if (item.Skus == null)
                        {
                            Top.Api.Domain.Item itemDetail = YouZanUtil.RequestItem(ts.SessionKey, item.NumIid, out msg);
                            if (itemDetail != null)
                            {
                                item.Skus = itemDetail.Skus;
                                item.ApproveStatus = itemDetail.ApproveStatus;
                            }
                        }

                    }

                    if (stock.Stocks == null)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (Top.Api.Domain.Item item in items)
                        {
                            // No consignment check is made on this platform; only items without
                            // SKUs take the whole-product total.
                            if (item.Skus != null)
                            {
                                sb.Append("失败:产品不匹配");
                            }
                            else
                            {
                                int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                    int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                                // SKU id 0 sets the quantity of the item as a whole; a null result
                                // means success.
                                string result = YouZanUtil.UpdateQuantity(ts.SessionKey, item.NumIid, 0, outerStockNum);
                                if (result == null)
                                {
                                    sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                }
                                else
                                {
                                    sb.Append("同步失败:" + result);
                                }
                            }
                            sb.Append(",");
                        }
                        dic["ROOT"] = sb.ToString();

                        return dic;
                    }
                    else
                    {
                        foreach (string color in stock.Stocks.Keys)
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (Top.Api.Domain.Item item in items)
                            {
                                // A single-spec record goes to an item without SKUs as a
                                // whole-item update; otherwise GetYZItemSkus picks the SKUs for
                                // this spec key.
                                if (stock.OneSku && item.Skus == null)
                                {
                                    int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, color, stock.Stocks[color][0],
                                        (int)stock.Stocks[color][1], stock.Stocks[color][2]);
                                    string result = YouZanUtil.UpdateQuantity(ts.SessionKey, item.NumIid, 0, outerStockNum);
                                    if (result == null)
                                    {
                                        sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                    }
                                    else
                                    {
                                        sb.Append("同步失败:" + result);
                                    }
                                }
                                else
                                {
                                    List<Top.Api.Domain.Sku> skus = GetYZItemSkus(item, color, skuMode);
                                    if (skus != null && skus.Count > 0)
                                    {
                                        int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, color, stock.Stocks[color][0],
                                            (int)stock.Stocks[color][1], stock.Stocks[color][2]);
                                        foreach (Top.Api.Domain.Sku sku in skus)
                                        {
                                            // Each matched SKU receives the same quantity computed
                                            // for the spec.
                                            string result = YouZanUtil.UpdateQuantity(ts.SessionKey, item.NumIid, sku.SkuId, outerStockNum);
                                            if (result == null)
                                            {
                                                sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                            }
                                            else
                                            {
                                                sb.Append("同步失败:" + result);
                                            }
                                        }
                                    }
                                    else if (skuMode)
                                    {
                                        sb.Append("失败:SKU编码不匹配");
                                    }
                                    else
                                    {
                                        sb.Append("失败:规格不匹配");
                                    }
                                }
                                sb.Append(",");
                            }
                            dic[color] = sb.ToString();
                        }
                        return dic;
                    }
                }
                else
                {
                    // Reached when the search returned a null or empty list; a component record
                    // then searches SKUs by code, each updated under its own NumIid.
                    if (stock.IsComponent == 1)
                    {
                        List<Top.Api.Domain.Sku> skus = YouZanUtil.RequestSkusByCode(ts.SessionKey, stock.OuterId, out msg);
                        if (skus == null || skus.Count <= 0)
                        {
                            dic = SetSyncResult(stock, "失败:编码不匹配");
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                            int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                            foreach (Top.Api.Domain.Sku sku in skus)
                            {
                                string result = YouZanUtil.UpdateQuantity(ts.SessionKey, sku.NumIid, sku.SkuId, outerStockNum);
                                if (result == null)
                                {
                                    sb.Append("成功,当前库存:" + (outerStockNum < 0 ? 0 : outerStockNum));
                                }
                                else
                                {
                                    sb.Append("同步失败:" + result);
                                }
                            }
                            dic["ROOT"] = sb.ToString();
                        }
                        return dic;
                    }
                    // msg is the item search's error text; null means the search ran but matched
                    // nothing.
                    if (msg != null)
                    {
                        dic = SetSyncResult(stock, "失败:" + msg);

                        return dic;
                    }
                    else
                    {
                        dic = SetSyncResult(stock, "失败:编码不匹配");

                        return dic;
                    }
                }


            }
            else
            {
                dic = SetSyncResult(stock, "失败:缺失编码");

                return dic;
            }
        }

        /// <summary>
        /// Returns the first reference in prs that matches specProps, or null when none does. In
        /// SKU mode the match is an exact, case-sensitive comparison of SkuCode with the spec key;
        /// otherwise SkuName is parsed as JSON, its values become "=value," entries and
        /// FuzzyMatchProperties compares them with the spec key plus a trailing comma. An empty
        /// SkuName, or one that fails to parse, never matches.
        /// </summary>
        private static Evmenia.DranoNo.Windows.Entities.ProductReference GetAlibabaSkus(List<Evmenia.DranoNo.Windows.Entities.ProductReference> prs, string specProps, bool skuMode)
        {
            bool matched;
            foreach (Evmenia.DranoNo.Windows.Entities.ProductReference pr in prs)
            {
                matched = false;
                if (skuMode)
                {
                    if (!string.IsNullOrEmpty(pr.SkuCode) && pr.SkuCode.Equals(specProps))
                    {
                        matched = true;
                    }
                }
                else if (string.IsNullOrEmpty(pr.SkuName))
                {
                    matched = false;
                }
                else
                {
                    // Provisional value; the fuzzy-match result replaces it, or the catch sets it
                    // false.
                    matched = true;
                    JsonObject prSkuItems = new JsonObject();
                    try
                    {
                        prSkuItems.Import(new JsonTextReader(new StringReader(pr.SkuName)));
                        List<string> propValues = new List<string>();
                        foreach (string propName in prSkuItems.Names)
                        {
                            propValues.Add("=" + prSkuItems[propName].ToString() + ",");
                        }
                        matched = DlgTakeOutTo.FuzzyMatchProperties(specProps + ",", propValues);
                    }
                    catch (Exception) { matched = false; }
                }

                if (matched)
                {
                    return pr;
                }
            }
            return null;
        }

        /// <summary>
        /// Performs no lookup or request: every call returns the result built from a fixed message
        /// saying stock sync is not supported for this platform.
        /// </summary>
        private Dictionary<string, string> SyncStockToWDPlatform(string shopNick, SyncStockEntity stock)
        {
            Dictionary<string, string> dic = SetSyncResult(stock, "同步失败，微店暂不支持库存同步.");

            return dic;
        }

        /// <summary>
        /// Syncs one record to a Pinduoduo shop. Goods are searched by code, with a second search
        /// for component records, and SubmitPDDStockNum receives the whole goods list with the code
        /// and an optional spec key and returns the message text stored in the result. Only the
        /// whole-product case and SKU mode are handled; spec-property mode asks the user to switch
        /// modes.
        /// </summary>
        private Dictionary<string, string> SyncStockToPDDPlatform(string shopNick, SyncStockEntity stock)
        {
            Dictionary<string, string> dic = SetSyncResult(stock, "同步失败.");

            TaobaoStatus ts = AppCache.FindTaobaoStatus(shopNick);
            if (ts == null)
            {
                dic = SetSyncResult(stock, "失败:登录已过期，请重新登录");

                return dic;
            }
            if (ts.SessionKey == null || ts.SessionKey.Length < 10)
            {
                dic = SetSyncResult(stock, "失败:授权失效");

                return dic;
            }

            if (stock.OuterId.Trim().Length > 0)
            {
                bool skuMode = Utility.EnableSkuMode;
                string msg = null;
                // The trimmed code goes in the first search slot; a component record with no hits
                // and no error is searched again with the code in the second slot, and those
                // results are appended to the same list.
                List<Top.Api.Domain.Item> items = PinDuoDuoUtil.RequestGoods(ts.SessionKey, stock.OuterId.Trim(), null, 20, out msg);
                if (msg == null && items.Count <= 0 && stock.IsComponent == 1)
                {
                    items.AddRange(PinDuoDuoUtil.RequestGoods(ts.SessionKey, null, stock.OuterId.Trim(), 20, out msg));
                }
                // No error and no goods is a code mismatch; a non-empty msg is reported as the
                // failure itself.
                if (msg == null && items.Count <= 0)
                {
                    dic = SetSyncResult(stock, "失败:编码不匹配");

                    return dic;
                }
                else if (!string.IsNullOrEmpty(msg))
                {
                    dic = SetSyncResult(stock, "失败:" + msg);

                    return dic;
                }

                if (stock.Stocks == null)
                {
                    string skuMsg = null;
                    int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum,
                                    int.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                    if (outerStockNum < 0)
                    {
                        outerStockNum = 0;
                    }
                    // SubmitPDDStockNum gets the whole goods list with a null spec, and its
                    // returned text becomes ROOT directly.
                    skuMsg = SubmitPDDStockNum(ts.SessionKey, items, stock.OuterId.Trim(), null, outerStockNum);
                    dic["ROOT"] = skuMsg;

                    return dic;
                }
                else if (skuMode)
                {
                    foreach (string color in stock.Stocks.Keys)
                    {
                        string skuMsg = null;
                        int outerStockNum = CalculateFinalStock(shopNick, stock.ProductId, color, stock.Stocks[color][0],
                            (int)stock.Stocks[color][1], stock.Stocks[color][2]);
                        if (outerStockNum < 0)
                        {
                            outerStockNum = 0;
                        }
                        // In SKU mode the spec key is passed as the SKU selector, and each key
                        // stores the text returned for it.
                        skuMsg = SubmitPDDStockNum(ts.SessionKey, items, stock.OuterId.Trim(), color, outerStockNum);
                        dic[color] = skuMsg;
                    }
                }
                else
                {
                    // Spec-property matching is not done for this platform; the whole record fails
                    // with a prompt to turn on SKU mode.
                    dic = SetSyncResult(stock, "失败:请切换SKU模式");
                }

                return dic;
            }
            else
            {
                dic = SetSyncResult(stock, "失败:缺失编码");

                return dic;
            }
        }
    }
}
