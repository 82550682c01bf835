/*
 * Pushes locally computed stock counts to the Taobao open platform (TOP), both to distribution
 * products and to shop items and their SKUs. SyncStockToFenxiaoPlatform picks credentials from the
 * cached shop session and finds the distribution products that match the local outer code. It gets
 * each count from CalculateFinalStock, which folds in locked and virtual stock, low-stock rules
 * and per-shop Proration, and returns result text keyed by SKU code or "ROOT". The item and SKU
 * submit methods share two static caches, one for throttling and one for item ids whose stock is
 * locked. An API error of either kind fills a cache, so later calls for the same key fail locally
 * without a request. After a successful update with a positive quantity, a submit may call
 * RequestAutoUpdate when autoOnsale is set and the item's status is "instock".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;


using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Top.Api.Request;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Util;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSynctotaobao : Form
    {
        /**
         * 同步库存到自有分销平台
         */
        private Dictionary<string, string> SyncStockToFenxiaoPlatform(string shopNick, SyncStockEntity stock)
        {
            // 先设置默认的同步结果
            Dictionary<string, string> resultMap = SetSyncResult(stock, "同步失败.");
            // 查询会话
            TaobaoStatus ts = AppCache.FindTaobaoStatus(shopNick);
            // No cached session for the shop: every result key gets the re-login message and no
            // API call is made.
            if (ts == null)
            {
                resultMap = SetSyncResult(stock, "失败:登录已过期，请重新登录");
                return resultMap;
            }
            // 查询对应调用的SessionKey
            String[] appData = null;
            // An app key longer than five characters after trimming means the shop has its own
            // app, so its key, secret and session are used. Otherwise the application-wide key and
            // secret are paired with the shop's session key. The order key, secret, session is the
            // order every TopClient constructor below reads from the array.
            if (ts.AppKey.Trim().Length > 5)
            {
                appData = new string[] { ts.AppKey, ts.AppSecret, ts.SessionKey };
            }
            else
            {
                appData = new string[] { Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET, ts.SessionKey };
            }
            // A session key shorter than ten characters is treated as lapsed authorization, and
            // every result key gets the renew-authorization message naming the shop.
            if (appData[2].Length < 10)
            {
                resultMap = SetSyncResult(stock, "失败:授权失效，请用“" + shopNick + "”登录淘宝，进入已订购服务中启动银狐来续期授权");
                return resultMap;
            }
            // The whole sync depends on a non-blank outer code. Without one, every result key gets
            // the missing-code message.
            if (stock.OuterId.Trim().Length > 0)
            {//银狐里面有设置商品、SKU编码
                // Read once and used only in the threshold-SKU path below. The component path
                // always passes true to GetFenxiaoSkus.
                Boolean enableSkuMode = Utility.EnableSkuMode;
                List<Top.Api.Domain.FenxiaoProduct> fenxiaoPros = null;
                // 如果商品是组合商品
                if (stock.IsComponent == 1)
                {
                    // Component goods are looked up by SKU id. If this lookup returns null,
                    // control falls through to the ordinary outer-code lookup below instead of
                    // returning.
                    fenxiaoPros = RequestFenxiaoProductsBySkuId(appData, ts.Nick, stock.OuterId);
                    if (fenxiaoPros != null)
                    {
                        // Collects one comma-terminated entry per distribution product, or per
                        // matched SKU. It is stored under "ROOT", and any SKU-keyed default
                        // entries already in resultMap stay as they were.
                        StringBuilder builder = new StringBuilder();
                        foreach (Top.Api.Domain.FenxiaoProduct fp in fenxiaoPros)
                        {
                            if (fp.Skus != null)
                            {
                                List<Top.Api.Domain.FenxiaoSku> resultSku = GetFenxiaoSkus(fp, stock.OuterId, true);
                                if (resultSku != null && resultSku.Count > 0)
                                {
                                    // Uses the product-wide totals with a null SKU code, so
                                    // CalculateFinalStock applies no SKU-level minimum stock here.
                                    // TbVirtualNum is a string, and Int32.Parse throws
                                    // FormatException if it is not an integer.
                                    int tempStock = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum, Int32.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                                    // Negative results are clamped to zero so the platform never
                                    // receives a negative quantity.
                                    if (tempStock < 0)
                                    {
                                        tempStock = 0;
                                    }
                                    // [产品有SKU,则根据SKU编码找到对应的分销的SKU,提交其属性]
                                    foreach (Top.Api.Domain.FenxiaoSku r in resultSku)
                                    {
                                        // Every matched SKU of this product gets the same count,
                                        // submitted by its property string. A null return means
                                        // success, and any other value is the error text appended
                                        // to the result.
                                        String submitResult = SubmitFXProductStockNum(appData, fp.Pid, r.Properties, tempStock);
                                        if (submitResult == null)
                                        {
                                            builder.Append("成功,当前库存:" + (tempStock <= 0 ? 0 : tempStock));
                                        }
                                        else
                                        {
                                            builder.Append("同步失败:" + submitResult);
                                        }
                                    }
                                }
                                else
                                {
                                    // The product has SKUs but none carries this outer code, so
                                    // nothing is submitted for it.
                                    builder.Append("失败:SKU编码不匹配");
                                }
                            }
                            else
                            {
                                // [产品没有SKU,则直接提交分销产品数量]
                                int tempStock = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum, Int32.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                                if (tempStock < 0)
                                {
                                    tempStock = 0;
                                }
                                String submitResult = SubmitFXProductStockNum(appData, fp.Pid, tempStock);
                                if (submitResult == null)
                                {
                                    builder.Append("成功,当前库存:" + (tempStock <= 0 ? 0 : tempStock));
                                }
                                else
                                {
                                    builder.Append("同步失败:" + submitResult);
                                }
                            }
                            // 因为可能对应多种SKU
                            builder.Append(",");
                        }
                        // Returning here skips the ordinary path, so component goods are never
                        // also synced by outer code.
                        resultMap["ROOT"] = builder.ToString();
                        return resultMap;
                    }
                }

                // [如果不是组合商品,就正常处理]
                fenxiaoPros = RequestFenxiaoProducts(appData, ts.Nick, stock.OuterId);
                if (fenxiaoPros != null)
                {
                    // Stocks is null when the threshold settings hold no SKU rows, and the product
                    // is then synced as one total.
                    if (stock.Stocks == null)
                    {//如果阈值设置里面没有包含SKU编码及库存同步阈值，表示按照整体产品进行调整
                        StringBuilder builder = new StringBuilder();
                        foreach (Top.Api.Domain.FenxiaoProduct fp in fenxiaoPros)
                        {
                            // A product-level total cannot be applied to a distribution product
                            // that has SKUs, so that product is reported as a mismatch.
                            if (fp.Skus != null)
                            {//分销产品有SKU,无法按整体产品调整
                                builder.Append("失败:产品不匹配");
                            }
                            else
                            {//分销产品没有SKU
                                int tempStock = CalculateFinalStock(shopNick, stock.ProductId, null, stock.TotalNum, Int32.Parse(stock.TbVirtualNum), stock.TotalLockedNum);
                                if (tempStock < 0)
                                {
                                    tempStock = 0;
                                }
                                String submitResult = SubmitFXProductStockNum(appData, fp.Pid, tempStock);
                                if (submitResult == null)
                                {
                                    builder.Append("成功,当前库存:" + (tempStock <= 0 ? 0 : tempStock));
                                }
                                else
                                {
                                    builder.Append("同步失败:" + submitResult);
                                }
                            }
                            builder.Append(",");
                        }

                        resultMap["ROOT"] = builder.ToString();
                        return resultMap;
                    }
                    else
                    {//如果在阈值设置里面有SKU行,则逐个SKU编码进行调整
                        // Each SKU row in the threshold settings gets its own builder and its own
                        // result key. Each row is matched against every returned distribution
                        // product.
                        foreach (string skuCodeInThresholdSetting in stock.Stocks.Keys)
                        {
                            StringBuilder builder = new StringBuilder();
                            foreach (Top.Api.Domain.FenxiaoProduct fp in fenxiaoPros)
                            {
                                // A single-SKU local product mapped to a SKU-less distribution
                                // product takes the row's count as the product quantity. Each
                                // Stocks row holds real, virtual and locked amounts in positions
                                // 0, 1 and 2, which is the order CalculateFinalStock expects.
                                if (stock.OneSku && fp.Skus == null)
                                {
                                    // [如果商品只有1个SKU且分销产品没有SKU，则直接提交产品数量,不按照属性提交]
                                    int tempStock = CalculateFinalStock(shopNick, stock.ProductId, skuCodeInThresholdSetting, stock.Stocks[skuCodeInThresholdSetting][0], (int)stock.Stocks[skuCodeInThresholdSetting][1], stock.Stocks[skuCodeInThresholdSetting][2]);
                                    if (tempStock < 0)
                                    {
                                        tempStock = 0;
                                    }
                                    String submitResult = SubmitFXProductStockNum(appData, fp.Pid, tempStock);
                                    if (submitResult == null)
                                    {
                                        builder.Append("成功,当前库存:" + (tempStock <= 0 ? 0 : tempStock));
                                    }
                                    else
                                    {
                                        builder.Append("同步失败:" + submitResult);
                                    }
                                }
                                else
                                {
                                    // enableSkuMode decides how the row is matched to distribution
                                    // SKUs, and it also decides which mismatch message is written
                                    // below.
                                    List<Top.Api.Domain.FenxiaoSku> resultSku = GetFenxiaoSkus(fp, skuCodeInThresholdSetting, enableSkuMode);
                                    if (resultSku != null && resultSku.Count > 0)
                                    {
                                        // The SKU code is passed so that CalculateFinalStock can
                                        // apply that SKU's own minimum stock.
                                        int tempStock = CalculateFinalStock(shopNick, stock.ProductId, skuCodeInThresholdSetting, stock.Stocks[skuCodeInThresholdSetting][0], (int)stock.Stocks[skuCodeInThresholdSetting][1], stock.Stocks[skuCodeInThresholdSetting][2]);
                                        if (tempStock < 0)
                                        {
                                            tempStock = 0;
                                        }
                                        foreach (Top.Api.Domain.FenxiaoSku r in resultSku)
                                        {
                                            String submitResult = SubmitFXProductStockNum(appData, fp.Pid, r.Properties, tempStock);
                                            if (submitResult == null)
                                            {
                                                builder.Append("成功,当前库存:" + (tempStock <= 0 ? 0 : tempStock));
                                            }
                                            else
                                            {
                                                builder.Append("同步失败:" + submitResult);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The wording tells the user whether the SKU code or the
                                        // specification failed to match.
                                        if (enableSkuMode)
                                        {
                                            builder.Append("失败:SKU编码不匹配");
                                        }
                                        else
                                        {
                                            builder.Append("失败:规格不匹配");
                                        }
                                    }
                                }
                                builder.Append(",");
                            }
                            // Overwrites the default entry that SetSyncResult created for this
                            // key, so keys that got no result keep the default failure text.
                            resultMap[skuCodeInThresholdSetting] = builder.ToString();
                        }
                        return resultMap;
                    }
                }
                else
                {
                    // No distribution product carries this outer code. Every key gets the
                    // code-mismatch message.
                    resultMap = SetSyncResult(stock, "失败:编码不匹配");
                    return resultMap;
                }
            }
            else
            {
                resultMap = SetSyncResult(stock, "失败:缺失编码");
                return resultMap;
            }
        }

        /**
         * 统一的设置每个SKU的同步结果
         */
        private Dictionary<string, string> SetSyncResult(SyncStockEntity stock, string msg)
        {
            // Builds a fresh map every time. It has a single "ROOT" entry when there are no SKU
            // rows, and otherwise one entry per SKU key, all with the same message. For example,
            // keys "A" and "B" give {"A": msg, "B": msg}.
            Dictionary<string, string> resultMap = new Dictionary<string, string>();
            if (stock.Stocks == null || stock.Stocks.Count <= 0)
            {
                resultMap["ROOT"] = msg;
            }
            else
            {
                foreach (string key in stock.Stocks.Keys)
                {
                    resultMap[key] = msg;
                }
            }
            return resultMap;
        }

        /**
         * 根据本系统的算法计算库存 + 防止超卖
         */
        private int CalculateFinalStock(String nick, int productId, string skuCode, double realNum, int virtualNum, double lockedNum)
        {
            // firstNum only decides whether virtual stock is dropped. In modes 2 and 3 locked
            // stock is subtracted before that check, while the final switch below still starts
            // from realNum.
            double firstNum = realNum;
            if (sotckExpress == 2 || sotckExpress == 3)
            {
                firstNum = firstNum - lockedNum;
            }
            // 如果库存小于0,也不让同步虚拟库存(防止PC端显示库存和前台同步的库存不一致)
            if (firstNum <= 0 && chkIgnoreVirtual.Checked)
            {
                // With the checkbox on, nothing sellable means virtual stock is never added, even
                // in modes that would otherwise include it.
                virtualNum = 0;
            }
            else
            {// 规则:合成库存之前，如果商品设置了预警库存，按照商品预警库存设置，如果没设置按照全局预警库存设置
                // An empty refrainOversold disables the low-stock rule. The literal "库存下限" means
                // each product's or SKU's own MinStock is used, and any other value is parsed as
                // one global threshold.
                if (!string.IsNullOrEmpty(refrainOversold))
                {
                    if ("库存下限".Equals(refrainOversold))
                    {
                        Product p = AppCache.GetProduct(productId);
                        if (p != null)
                        {
                            // A product without SKU items is compared with its own MinStock. A
                            // product with an empty SKU list gets no check at all.
                            if (p.SkuItems == null)
                            {
                                if (p.MinStock != null)
                                {
                                    if (firstNum <= p.MinStock)
                                    {
                                        virtualNum = 0;
                                    }
                                }
                            }
                            else if (p.SkuItems.Count > 0)
                            {
                                foreach (SkuItem s in p.SkuItems)
                                {
                                    // Only the first SKU item whose code equals skuCode is
                                    // examined. A null MinStock on it ends the search with virtual
                                    // stock unchanged, and a null skuCode never matches.
                                    if (s.SkuCode != null && s.SkuCode.Equals(skuCode))
                                    {
                                        if (s.MinStock == null)
                                        {
                                            break;
                                        }
                                        else if (firstNum <= s.MinStock)
                                        {
                                            virtualNum = 0;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A global threshold: for example, with refrainOversold "5" and firstNum
                        // 5, 5 <= 5 holds, so virtual stock is dropped.
                        if (firstNum <= Utility.ParseDouble(refrainOversold))
                        {
                            virtualNum = 0;
                        }
                    }
                }
            }
            // For example, mode 2 with real 10, virtual 5, locked 3 gives firstNum 7. With a
            // threshold of "8", virtual becomes 0 and the result is 7; with no threshold it is 12.
            // Casting to int truncates fractions, and an unknown mode gives 0.
            int finalStock = 0;
            switch (sotckExpress)
            {
                case 0: finalStock = (int)(realNum); break;//仓库实物库存
                case 1: finalStock = (int)(realNum + virtualNum); break;//系统虚拟库存(实物+虚库存)
                case 2: finalStock = (int)(realNum + virtualNum - lockedNum); break;//仅前台虚拟库存(实物+虚拟-锁定);
                case 3: finalStock = (int)(realNum - lockedNum); break;//系统冻结库存(实物-锁定);
                default: finalStock = 0; break;
            }

            // 如果需要按库存比例同步库存
            if (ratioMap != null && ratioMap.ContainsKey(nick))
            {
                Dictionary<String, int> prorationMap = FrmSynctotaobao.Proration(ratioMap, finalStock);
                finalStock = prorationMap[nick];
            }

            return finalStock;
        }

        /**
         * 按比例分配库存
         */
        public static Dictionary<String, int> Proration(Dictionary<String, Double> ratioMap, int total)
        {
            // Splits total across shops by ratio and returns one share per key. Shares are first
            // rounded with Math.Round, which rounds halves to even. If their sum exceeds total,
            // all shares are recomputed by truncation. When the ratios sum to more than 0.999, any
            // shortfall goes to the largest ratio. When they sum to zero or less, every shop gets
            // the full total.
            Dictionary<String, int> prorationMap = new Dictionary<String, int>();
            int halfFinish = 0;
            Double ratioSum = 0.0;
            foreach (String n in ratioMap.Keys)
            {
                int ep = (int)Math.Round(total * ratioMap[n]);//按比例分配后的库存
                prorationMap[n] = ep;
                halfFinish += ep;
                ratioSum += ratioMap[n];
            }
            // 由于四舍五入可能存在分配多了的情况,所以要处理一下
            int delta = total - halfFinish;
            // Over-allocation example: ratios 0.25, 0.25 and 0.5 with total 6 round to 2, 2 and 3,
            // which is 7, so delta is -1. Truncation then gives 1, 1 and 3, leaving delta at 1.
            if (delta < 0)
            {
                halfFinish = 0;
                foreach (String n in ratioMap.Keys)
                {
                    int ep = (int)(total * ratioMap[n]);//按比例分配后的库存
                    prorationMap[n] = ep;
                    halfFinish += ep;
                }
                delta = total - halfFinish;
            }

            // 如果比例之和不大于0,则每个店铺都分配全部库存
            if (ratioSum <= 0)
            {
                foreach (String n in ratioMap.Keys)
                {
                    prorationMap[n] = total;
                }
            }
            else if (delta > 0 && ratioSum > 0.999)
            {// 如果库存出现偏多的情况,库存由比例最大的人分配
                Double maxRatio = 0;
                string maxName = null;
                foreach (String n in ratioMap.Keys)
                {
                    // A strict comparison, so among equal largest ratios the first key enumerated
                    // wins. For example, 0.5 and 0.5 with total 5 round to 2 and 2, and the first
                    // key gets 3.
                    if (ratioMap[n] > maxRatio)
                    {
                        maxRatio = ratioMap[n];
                        maxName = n;
                    }
                }
                if (maxName != null)
                {
                    prorationMap[maxName] = prorationMap[maxName] + delta;
                }
            }
            return prorationMap;
        }

        /**
         * 根据宝贝ID下载淘宝宝贝信息
         * 传入参数:淘宝API数组,宝贝ID
         * 返回:宝贝Item,失败返回null
         */
        public static Item RequestTaobaoItem(String[] topAppData, long numIid)
        {
            // Fetches one item by numeric id with the listed item and SKU fields. Returns null
            // when the response is null, reports an error or holds no item, and logs the error
            // codes.
            Item item = null;
            ItemGetRequest itemGetReq = new ItemGetRequest();
            itemGetReq.Fields = "num_iid,outer_id,sku.sku_id,sku.num_iid,sku.properties,sku.properties_name,sku.outer_id,sku.status,props_name,property_alias,approve_status,sub_stock,num,is_fenxiao,second_kill";
            itemGetReq.NumIid = numIid;

            // The array is read as key, secret, session, in the order the sync code builds it.
            TopClient topClient = new TopClient(topAppData[0], topAppData[1], topAppData[2]);
            ItemGetResponse itemGetRespone = topClient.Request(itemGetReq);
            if (itemGetRespone != null)
            {
                if (!itemGetRespone.IsError)
                {
                    if (itemGetRespone.Item != null)
                    {
                        item = itemGetRespone.Item;
                        // Logged so that each fetch records which outer code the item id resolved
                        // to.
                        Utility.WriteLine("{0} outerId={1}", numIid, item.OuterId);
                    }
                }
                else
                {
                    Utility.WriteLine(String.Format("ItemQuantityUpdateResponse.RequestTaobaoItem fail[Numiid={0}\tItemGetRequest Error={1},{2}]", numIid, itemGetRespone.SubErrCode, itemGetRespone.SubErrMsg));
                }
            }
            return item;
        }

        /**
         * 根据宝贝编码查找所有淘宝里面符合的宝贝
         * 
         */
        public static List<Item> RequestTaobaoItem(String[] topAppData, string nick, String outerId, out string error)
        {
            // error stays null both on success and when nothing matches, so a null list with a
            // null error means "no such code", not a failure.
            error = null;
            List<Item> items = null;
            ItemsCustomGetRequest itemReq = new ItemsCustomGetRequest();
            itemReq.Fields = "num_iid,outer_id,property_alias,sku.sku_id,sku.num_iid,sku.properties,sku.properties_name,sku.outer_id,sku.status,approve_status,num,is_fenxiao,second_kill";
            itemReq.OuterId = outerId;

            TopClient topClient = new TopClient(topAppData[0], topAppData[1], topAppData[2]);
            ItemsCustomGetResponse response = topClient.Request(itemReq);
            if (response != null)
            {
                if (!response.IsError)
                {
                    // An empty result is logged with the raw response body to help trace unmatched
                    // codes.
                    if (response.Items != null && response.Items.Count > 0)
                    {
                        items = response.Items;
                    }
                    else
                    {
                        Utility.WriteLine("ItemsCustomGetResponse(" + outerId + "):" + response.Body);
                    }
                }
                else
                {
                    // Error code "27" gets a fixed authorization message. Other errors prefer the
                    // sub-message and fall back to the main message.
                    if ("27".Equals(response.ErrCode))
                    {
                        error = "授权已失效或更新";
                    }
                    else
                    {
                        error = string.IsNullOrEmpty(response.SubErrMsg) ? response.ErrMsg : response.SubErrMsg;
                    }
                    Utility.WriteLine(String.Format("ItemQuantityUpdateResponse.RequestTaobaoItem fail[Nick={0}\tOuterId={1}\tItemGetRequest Error={2},{3}]", nick, outerId, response.SubErrCode, response.SubErrMsg));
                }
            }
            else
            {
                // A null response from the client is reported as the service being unreachable.
                error = "无法访问淘宝服务";
            }
            return items;
        }

        /**
         * 获取SKU编码匹配的SKU
         */
        public List<Sku> GetSkusWithOuterId(String[] tbsAppData, String skuOuterId)
        {
            // Queries SKUs by outer code and keeps only those whose status is "normal" and whose
            // outer code equals the requested one exactly.
            SkusCustomGetRequest skusCustomGetReq = new SkusCustomGetRequest();
            skusCustomGetReq.OuterId = skuOuterId;
            skusCustomGetReq.Fields = "sku_id,num_iid,quantity,properties,properties_name,status,outer_id";

            TopClient topClient = new TopClient(tbsAppData[0], tbsAppData[1], tbsAppData[2]);
            SkusCustomGetResponse skusCustomGet = topClient.Request(skusCustomGetReq);
            if (skusCustomGet != null)
            {
                if (!skusCustomGet.IsError)
                {
                    // Returns an empty list when nothing qualifies, but null when the API reports
                    // an error or the response is null, so callers can tell the two apart.
                    List<Sku> skuIdList = new List<Sku>();
                    if (skusCustomGet.Skus != null && skusCustomGet.Skus.Count > 0)
                    {
                        foreach (Sku s in skusCustomGet.Skus)
                        {
                            // 设定为有效状态,且其编码等于本地记录的编码
                            if ("normal".Equals(s.Status) && skuOuterId.Equals(s.OuterId))
                            {
                                skuIdList.Add(s);
                            }
                        }
                    }
                    return skuIdList;
                }
                else
                {
                    Utility.WriteLine(String.Format("GetSkuIdWithOuterId Error[SkuOuterId={0}\tMessage={1};{2};{3};{4}]", skuOuterId, skusCustomGet.ErrCode, skusCustomGet.SubErrCode, skusCustomGet.ErrMsg, skusCustomGet.SubErrMsg));
                }
            }
            return null;
        }

        /**
         * 调用淘宝API直接修改数字,返回"失败描述",如果成功,则返回null
         * 
         * 增加skuId的判断，如果传入该参数，则修改该SKU的库存
         */
        private static string SubmitItemStockNum(string[] topAppData, long numiid, long skuId, double quantity, string approveStatus)
        {
            // Updates an item's quantity, or one SKU's quantity when skuId is positive. Returns
            // null on success and an error message otherwise.
            string tbSubmitError = null;
            Top.Api.Request.ItemQuantityUpdateRequest itemQtyUpReq = new Top.Api.Request.ItemQuantityUpdateRequest();
            itemQtyUpReq.NumIid = numiid;
            if (skuId > 0)
            {
                itemQtyUpReq.SkuId = skuId;
            }
            // Zero or negative quantities are sent as 0, and fractions are truncated by the cast
            // to long.
            if (quantity > 0)
            {
                itemQtyUpReq.Quantity = (long)quantity;
            }
            else
            {
                itemQtyUpReq.Quantity = 0L;
            }
            itemQtyUpReq.Type = 1L;
            TopClient topClient = new TopClient(topAppData[0], topAppData[1], topAppData[2]);
            Top.Api.Response.ItemQuantityUpdateResponse response = null;
            // The throttle key combines the request name with the session key, so each shop is
            // throttled separately for this endpoint.
            if (IsRequestTooFast("ItemQuantityUpdateRequest" + topAppData[2]))
            {
                // A synthetic response in the platform's error shape lets the local refusal flow
                // through the same error handling as a real one. Its sub-code ends in "-evmenia",
                // which neither the throttle check nor IsQuantityUpdateLockedError matches, so a
                // refusal never refreshes a cache entry.
                response = new Top.Api.Response.ItemQuantityUpdateResponse();
                response.ErrCode = "15";
                response.ErrMsg = "Remote service error";
                response.SubErrCode = "SYS_REQUEST_TOO_FAST-evmenia";
                response.SubErrMsg = "同步操作太频繁了，请您稍等1分钟再试";
            }
            else if (IsPromotionId(numiid.ToString()))
            {
                response = new Top.Api.Response.ItemQuantityUpdateResponse();
                response.ErrCode = "15";
                response.ErrMsg = "Remote service error";
                response.SubErrCode = "isv.sku-quantity-update-fail-in-activity-evmenia";
                response.SubErrMsg = "活动中的宝贝禁止修改库存";
            }
            else
            {
                response = topClient.Request(itemQtyUpReq);
            }
            if (response != null)
            {
                if (response.IsError)
                {
                    // A throttling error from the platform stamps the current time, which blocks
                    // this shop and endpoint for the next sixty seconds.
                    if ("SYS_REQUEST_TOO_FAST".Equals(response.SubErrCode) || "SYS_REQUEST_TOO_FAST-tmall".Equals(response.SubErrCode))
                    {
                        AddRequestTooFastCache("ItemQuantityUpdateRequest" + topAppData[2], DateTime.Now.Ticks);
                    }
                    else if (IsQuantityUpdateLockedError(response.SubErrCode))
                    {
                        AddPromotionIdCache(""+numiid, DateTime.Now.Ticks);
                    }
                    // Either way the platform's sub-message becomes the returned error text.
                    if ("7".Equals(response.ErrCode) && skuId <= 0)
                    {
                        tbSubmitError = response.SubErrMsg;
                    }
                    else
                    {                       
                        tbSubmitError = response.SubErrMsg;
                    }
                }
                else
                {
                    Utility.WriteLine(String.Format("ItemQuantityUpdateResponse success [numiid:{0}\tquantity={1}\tSkuId={2}]", numiid, itemQtyUpReq.Quantity, skuId));
                    // 下架后自动上架
                    if (autoOnsale && quantity > 0)
                    {
                        // When the caller does not know the listing status, one extra item fetch
                        // supplies it. A failed fetch leaves the status null, and no
                        // RequestAutoUpdate call follows.
                        if (approveStatus == null)
                        {
                            Item item = RequestTaobaoItem(topAppData, numiid);
                            approveStatus = item != null ? item.ApproveStatus : null;
                        }
                        // Only an item whose status is "instock" is passed to RequestAutoUpdate,
                        // together with the new quantity.
                        if ("instock".Equals(approveStatus))
                        {
                            RequestAutoUpdate(topAppData, numiid, (long)quantity);
                        }
                    }
                }
            }
            else
            {
                // A null response is reported as the network being busy.
                tbSubmitError = "网络繁忙，稍后再试";
            }
            return tbSubmitError;
        }

        /**
         * 调用淘宝SKU库存接口修改数字,返回"失败描述",如果成功,则返回null
         */
        private static string SubmitItemStockNum21169(string[] topAppData, long numiid,long skuId, double quantity,string approveStatus)
        {
            // Updates one SKU through the SKU quantity endpoint. Returns null on success and an
            // error message otherwise.
            string tbSubmitError = null;
            if (quantity < 0)
            {
                quantity = 0;
            }

            Top.Api.Request.SkusQuantityUpdateRequest skusQtyUpReq = new Top.Api.Request.SkusQuantityUpdateRequest();
            skusQtyUpReq.NumIid = numiid;
            // The request encodes the SKU id and quantity as "skuId:quantity". For example, SKU
            // 123 with quantity 4.7 is sent as "123:4".
            skusQtyUpReq.SkuidQuantities = skuId + ":" + ((long)quantity);
            skusQtyUpReq.Type = 1L;
            TopClient topClient = new TopClient(topAppData[0], topAppData[1], topAppData[2]);
            Top.Api.Response.SkusQuantityUpdateResponse response = null;

            // This key uses a different request name from the item endpoint, so the two endpoints
            // are throttled independently for the same shop.
            if (IsRequestTooFast("SkusQuantityUpdateRequest" + topAppData[2]))
            {
                response = new Top.Api.Response.SkusQuantityUpdateResponse();
                response.ErrCode = "15";
                response.ErrMsg = "Remote service error";
                response.SubErrCode = "SYS_REQUEST_TOO_FAST-evmenia";
                response.SubErrMsg = "同步操作太频繁了，请您稍等1分钟再试";
            }
            else if (IsPromotionId(numiid.ToString()))
            {
                response = new Top.Api.Response.SkusQuantityUpdateResponse();
                response.ErrCode = "15";
                response.ErrMsg = "Remote service error";
                response.SubErrCode = "isv.sku-quantity-update-fail-in-activity-evmenia";
                response.SubErrMsg = "活动中的宝贝禁止修改库存";
            }
            else
            {
                response = topClient.Request(skusQtyUpReq);
            }

            if (response != null)
            {
                if (response.IsError)
                {
                    if ("SYS_REQUEST_TOO_FAST".Equals(response.SubErrCode) || "SYS_REQUEST_TOO_FAST-tmall".Equals(response.SubErrCode))
                    {
                        AddRequestTooFastCache("SkusQuantityUpdateRequest" + topAppData[2], DateTime.Now.Ticks);
                    }
                    else if(IsQuantityUpdateLockedError(response.SubErrCode)){
                        AddPromotionIdCache(""+numiid, DateTime.Now.Ticks);
                    }

                    // 错误代码为7时，改用宝贝库存接口重试
                    if ("7".Equals(response.ErrCode))
                    {
                        return SubmitItemStockNum(topAppData, numiid, skuId, quantity,approveStatus);
                    }
                    else
                    {
                        tbSubmitError = response.SubErrMsg;
                    }
                }
                else
                {
                    // 下架后自动上架
                    if (autoOnsale && quantity > 0)
                    {
                        if (approveStatus == null)
                        {
                            Item item = RequestTaobaoItem(topAppData, numiid);
                            approveStatus = item != null ? item.ApproveStatus : null;
                        }
                        if ("instock".Equals(approveStatus))
                        {
                            RequestAutoUpdate(topAppData, numiid, (long)quantity);
                        }
                    }
                }
            }
            else
            {
                // A null response is reported as the network being busy.
                tbSubmitError = "网络繁忙，稍后再试";
            }
            return tbSubmitError;
        }

        /**
         * 调用淘宝API直接修改数字,返回"失败描述",如果成功,则返回null
         * 不支持多SKU商品的库存调整
         */
        [Obsolete]
        private static string SubmitItemStockNum(string[] topAppData, long numiid, double quantity, string approveStatus)
        {
            // Sets the whole item's Num through the general item update request, so it cannot
            // target a SKU. It skips the throttle and locked-item caches and records nothing in
            // them.
            string tbSubmitError = null;
            Top.Api.Request.ItemUpdateRequest itemUpReq = new Top.Api.Request.ItemUpdateRequest();
            itemUpReq.NumIid = numiid;
            // Zero or negative quantities are sent as 0.
            if (quantity > 0)
            {
                itemUpReq.Num = (long)quantity;
            }
            else
            {
                itemUpReq.Num = 0L;
            }
            TopClient topClient = new TopClient(topAppData[0], topAppData[1], topAppData[2]);
            Top.Api.Response.ItemUpdateResponse response = topClient.Request(itemUpReq);
            if (response != null)
            {
                if (response.IsError)
                {
                    tbSubmitError = response.SubErrMsg;
                }
                else
                {
                    // 下架后自动上架
                    if (autoOnsale && quantity > 0)
                    {
                        // On success with a positive quantity, a missing listing status is
                        // fetched, and an "instock" item goes to RequestAutoUpdate, as in the
                        // other submit methods.
                        if (approveStatus == null)
                        {
                            Item item = RequestTaobaoItem(topAppData, numiid);
                            approveStatus = item != null ? item.ApproveStatus : null;
                        }
                        if ("instock".Equals(approveStatus))
                        {
                            RequestAutoUpdate(topAppData, numiid, (long)quantity);
                        }
                    }
                }
            }
            else
            {
                tbSubmitError = "网络繁忙，稍后再试";
            }
            return tbSubmitError;
        }

        /**
         * 缓存里面判断是否在指定的间隔内
         */
        public static bool IsRequestTooFast(String key)
        {
            // The shared cache is created on first use, so the first throttle check of a run
            // always finds it empty.
            if (requestTooFastCache == null)// 速度过快的缓存
            {
                requestTooFastCache = new MessageIdCache();
            }

            if (requestTooFastCache.ContainsKey(key))
            {
                long val = requestTooFastCache.Get(key);
                // Returns true only when the stored time is within the last sixty seconds. For
                // example, an entry stamped 30 seconds ago blocks the call, and one stamped 65
                // seconds ago does not. Old entries are left in place and simply stop blocking.
                long max_cacl_time = DateTime.Now.AddSeconds(-60).Ticks;// 缓存1分钟
                if (val < max_cacl_time)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /**
         * 添加请求过快的缓存
         */
        public static void AddRequestTooFastCache(String key, long val)
        {
            // Does not create the cache itself. Both submit methods call IsRequestTooFast earlier
            // in the same call, so the cache exists by the time they add to it.
            requestTooFastCache.Add(key, val);
        }

        /**
         * 判断错误代码是否表示宝贝库存不允许修改(活动中、已删除等)
         */
        public static bool IsQuantityUpdateLockedError(String subErrCode)
        {
            // Exact, case-sensitive comparison against a fixed set of sub-codes, most listed in
            // both plain and "-tmall" form. A null or unlisted code returns false. A match makes
            // the submit methods add the item id to the locked-item cache.
            if ("isv.sku-quantity-update-fail-in-activity".Equals(subErrCode) || "isv.sku-quantity-update-fail-in-activity-tmall".Equals(subErrCode) || "isv.item-quantity-update-fail-in-activity".Equals(subErrCode) || "isv.item-quantity-update-fail-in-activity-tmall".Equals(subErrCode)
                    || "isv.item-is-delete:invalid-numIid-or-iid".Equals(subErrCode) || "isv.item-is-delete:invalid-numIid-or-iid-tmall".Equals(subErrCode)
                    || "isv.item-not-exist:invalid-numIid-or-iid".Equals(subErrCode) || "isv.item-not-exist:invalid-numIid-or-iid-tmall".Equals(subErrCode)
                    || "isv.item-service-error:ITEM_NOT_FOUND".Equals(subErrCode) || "isv.item-service-error:ITEM_NOT_FOUND-tmall".Equals(subErrCode)
                    || "isv.error-backend-inventory-mode".Equals(subErrCode) || "isv.error-backend-inventory-mode-tmall".Equals(subErrCode)
                    || "isv.ic_err_rule_cannot_edit_sku_quatity_with_118850_limit".Equals(subErrCode) || "isv.ic_err_rule_cannot_edit_sku_quatity_with_118850_limit-tmall".Equals(subErrCode)
                    || "isv.ic_rule_err_dpc_product_cannot_modify_message".Equals(subErrCode) || "isv.ic_rule_err_dpc_product_cannot_modify_message-tmall".Equals(subErrCode)
                    || "isv.ic_forbidden_dpc_agent_item_quantity".Equals(subErrCode) || "isv.ic_forbidden_dpc_agent_item_quantity-tmall".Equals(subErrCode)
                    ||"isv.ic_rule_tmallcampaign_100031164_1_ku_cun_lock_message".Equals(subErrCode) || "isv.ic_rule_tmallcampaign_100031164_1_ku_cun_lock_message-tmall".Equals(subErrCode)
                    || "isv.ic_error_halo_rule_zhaoshang_activity_1522242_message".Equals(subErrCode) || "isv.ic_error_halo_rule_zhaoshang_activity_1522242_message-tmall".Equals(subErrCode)
                    || "isv.ic_taogold_activity_auctioninventory_limit_message".Equals(subErrCode) || "isv.ic_taogold_activity_auctioninventory_limit_message-tmall".Equals(subErrCode)
                    || "isv.ic_halo_rule_tmall_heihe_reduce_inv_limit_message-tmall".Equals(subErrCode) || "isv.ic_halo_rule_tmall_heihe_reduce_inv_limit_message".Equals(subErrCode)
                    || "isv.ic_rule_jttzs_decrease_inv_lock_message".Equals(subErrCode) || "isv.ic_rule_jttzs_decrease_inv_lock_message-tmall".Equals(subErrCode)
                    || "isv.ic_err_rule_taojinbi_super_worth_cukun_lock_message".Equals(subErrCode) || "isv.ic_err_rule_taojinbi_super_worth_cukun_lock_message-tmall".Equals(subErrCode)
                    || "isv.ic_eroor_new_seckill_1_message".Equals(subErrCode) || "isv.ic_eroor_new_seckill_1_message-tmall".Equals(subErrCode)
                    || "isv.ic_err_rule_1688_fengxiao_sku_inventory_limit_message".Equals(subErrCode) || "isv.ic_err_rule_1688_fengxiao_sku_inventory_limit_message-tmall".Equals(subErrCode)
                    || "isv.ic_rule_err_dpc_product_cannot_modify_message".Equals(subErrCode) || "isv.ic_rule_err_dpc_product_cannot_modify_message-tmall".Equals(subErrCode)
                    || "isv.ic_ic_checkstep_no_permission".Equals(subErrCode) || "isv.ic_ic_checkstep_no_permission-tmall".Equals(subErrCode)
                    || "isv.ic_baiyi_product_edit_lock_1697346_1_error_message".Equals(subErrCode) || "isv.ic_baiyi_product_edit_lock_1697346_1_error_message-tmall".Equals(subErrCode)
                    || "isv.item-is-presale:invalid-presale-tags-id".Equals(subErrCode) || "isv.item-is-presale:invalid-presale-tags-id-tmall".Equals(subErrCode)
                    || "isv.item-is-presale:invalid-presale-tags-id".Equals(subErrCode) || "isv.item-is-presale:invalid-presale-tags-id-tmall".Equals(subErrCode) ||
                    "isv.ic_ic_permission_for_second_kill".Equals(subErrCode) || "isv.ic_ic_permission_for_second_kill-tmall".Equals(subErrCode) ||
                    "isv.ic_error_halo_rule_zhaoshang_activity_1522242".Equals(subErrCode) || "isv.ic_error_halo_rule_zhaoshang_activity_1522242-tmall".Equals(subErrCode) ||
                    "isv.ic_error_halo_rule_zhaoshang_activity_1522242_message".Equals(subErrCode) || "isv.ic_error_halo_rule_zhaoshang_activity_1522242_message-tmall".Equals(subErrCode) ||
                    "isv.ic_err_rule_taojinbi_super_worth_cukun_lock".Equals(subErrCode) || "isv.ic_err_rule_taojinbi_super_worth_cukun_lock-tmall".Equals(subErrCode) ||
                    "isv.ic_rule_jttzs_decrease_inv_lock".Equals(subErrCode) || "isv.ic_rule_jttzs_decrease_inv_lock-tmall".Equals(subErrCode) ||
                    "isv.ic_err_rule_taojinbi_super_worth_cukun_lock_message".Equals(subErrCode) || "isv.ic_err_rule_taojinbi_super_worth_cukun_lock_message-tmall".Equals(subErrCode) ||
                    "isv.ic_eroor_new_seckill_1".Equals(subErrCode) || "isv.ic_eroor_new_seckill_1-tmall".Equals(subErrCode) ||
                    "isv.ic_err_rule_cannot_edit_sku_quatity_with_118850_limit".Equals(subErrCode) || "isv.ic_err_rule_cannot_edit_sku_quatity_with_118850_limit-tmall".Equals(subErrCode) ||
                    "isv.ic_rule_jttzs_decrease_inv_lock_message".Equals(subErrCode) || "isv.ic_rule_jttzs_decrease_inv_lock_message-tmall".Equals(subErrCode) ||
                    "isv.ic_eroor_new_seckill_1_message".Equals(subErrCode) || "isv.ic_eroor_new_seckill_1_message-tmall".Equals(subErrCode) ||
                    "isv.ic_baiyi_product_edit_lock_1697346_1_error".Equals(subErrCode) || "isv.ic_baiyi_product_edit_lock_1697346_1_error-tmall".Equals(subErrCode) ||
                    "isv.ic_rule_err_dpc_product_cannot_modify_message".Equals(subErrCode) || "isv.ic_rule_err_dpc_product_cannot_modify_message-tmall".Equals(subErrCode) ||
                    "isv.ic_rule_err_dpc_product_cannot_modify".Equals(subErrCode) || "isv.ic_rule_err_dpc_product_cannot_modify-tmall".Equals(subErrCode)
            )
            {
                return true;
            }
            return false;
        }
    }
}
