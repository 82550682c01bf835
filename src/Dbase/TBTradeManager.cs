/*
 * Stores shop trades, their order lines and their promotion lines in the local SQLite tables
 * TbTrade, TbOrder and TbPromotion, and rebuilds Trade objects from them. SaveTrades is the main
 * write path. It first checks which tids are already stored, then inserts new trades with their
 * orders and promotions, or updates stored ones, all in one transaction. The read paths run one
 * trade query, then order and promotion queries under the same filter, convert each row through
 * the Pop*FromReader methods and the Get*Value helpers, and attach child rows to their trade by
 * tid. ParseTrades maps purchase orders into the same Trade shape so they can take the same save
 * path, and the service-tag pair EncodeServiceTags/DecodeServiceTags keeps only a company code in
 * the database. Most database methods hold SqliteHelper.locker for their whole run, so those
 * statements never overlap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using Top.Api.Domain;
using System.Data;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Text.RegularExpressions;


namespace Evmenia.DranoNo.Windows.Dbase
{
    /// <summary>
    /// All members are static and keep no state of their own; the only shared state is the database
    /// reached through SqliteHelper and the SqliteHelper.locker monitor that most methods hold
    /// while they work.
    /// </summary>
    public class TBTradeManager
    {
        /// <summary>
        /// 更新已经存在的trade,trade里的status可能已发生变化
        /// 防止当tid不唯一导致保存失败
        /// </summary>
        /// <param name="trades"></param>
        public static void SaveTrades(List<Trade> trades)
        {
            // Lists 77 columns and 77 placeholders. The parameters below are added without names,
            // so they bind strictly by position, and each AddWithValue call must follow this
            // column order exactly. Adding a column here means adding one placeholder and one
            // AddWithValue at the same position.
            string sqlCreateTrade = "INSERT INTO TbTrade(tid,seller_nick,buyer_nick,buyer_open_uid,num,num_iid,status,"
                + "type,price,seller_cod_fee,discount_fee,point_fee,"
                + "has_post_fee,total_fee,is_lgtype,is_brand_sale,is_force_wlb,"
                + "lg_aging,lg_aging_type,created,pay_time,modified,"
                + "end_time,buyer_message,alipay_id,alipay_no,seller_memo,"
                + "seller_flag,invoice_name,invoice_type,buyer_area,buyer_email,"
                + "has_yfx,yfx_fee,yfx_type,has_buyer_message,area_id,"
                + "credit_card_fee,step_trade_status,step_paid_fee,send_time,shipping_type,"
                + "buyer_cod_fee,express_agency_fee,adjust_fee,buyer_obtain_point_fee,cod_fee,"
                + "trade_from,cod_status,can_rate,commission_fee,trade_memo,"
                + "buyer_rate,trade_source,seller_can_rate,is_part_consign,is_daixiao,"
                + "real_point_fee,payment,seller_rate,post_fee,buyer_alipay_no,                "
                + "receiver_city,receiver_district,receiver_name,receiver_state,receiver_address,"
                + "receiver_zip,receiver_mobile,receiver_phone,receiver_town,consign_time,"
                + "received_payment,is_3D,service_tags,trade_attr,oaid) "
                + "Values(?,?,?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?)";


            // Holds 49 SET placeholders plus the tid in WHERE, 50 in all. The PD/HS and JD
            // branches below remove fragments such as "receiver_state=?," by exact text match, so
            // a change in spacing or order here would make those Replace calls silently do nothing
            // and misalign the parameters.
            string sqlUpdateTrade = "UPDATE TbTrade SET seller_nick=?,status=?,seller_cod_fee=?,discount_fee=?,has_post_fee=?,"
                + "total_fee=?,lg_aging=?,lg_aging_type=?,pay_time=?,modified=?,"
                + "end_time=?,alipay_id=?,alipay_no=?,seller_memo=?,seller_flag=?,buyer_message=?,"
                + "area_id=?,credit_card_fee=?,step_trade_status=?,step_paid_fee=?,express_agency_fee=?,"
                + "adjust_fee=?,buyer_obtain_point_fee=?,cod_fee=?,cod_status=?,can_rate=?,"
                + "commission_fee=?,buyer_rate=?,seller_can_rate=?,is_part_consign=?,real_point_fee=?,"
                + "payment=?,seller_rate=?,post_fee=?,buyer_alipay_no=?,receiver_city=?,"
                + "receiver_district=?,receiver_town=?,receiver_name=?,receiver_state=?,receiver_address=?,receiver_zip=?,"
                + "receiver_mobile=?,receiver_phone=?,consign_time=?,received_payment=?,invoice_name=?,trade_attr=?,oaid=? WHERE tid=?";

            // Lists 38 columns and 38 placeholders, bound positionally by InserOrder in the same
            // order.
            string sqlCreateOrder = "INSERT INTO TbOrder(oid,tid,seller_nick,status,title,"
                + "price,num_iid,item_meal_id,sku_id,num,"
                + "outer_sku_id,total_fee,payment,discount_fee,adjust_fee,"
                + "sku_properties_name,refund_id,is_oversold,end_time,consign_time,shipping_type,"
                + "bind_oid,logistics_company,invoice_no,is_daixiao,divide_order_fee,"
                + "part_mjz_discount,store_code,item_meal_name,pic_path,refund_status,"
                + "outer_iid,buyer_rate,seller_rate,seller_type,cid,"
                + "manual,shipper"
                + ") Values(?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?,?,?,?,"
                + "?,?)";

            // Has 24 SET placeholders plus the oid, 25 in all. The manual <> 1 condition leaves
            // rows flagged as manual untouched, so locally edited order lines are not overwritten
            // by fresh data. InserOrder always stores manual as false, so rows it inserts can be
            // updated here.
            string sqlUpdateOrder = "UPDATE TbOrder SET seller_nick=?,status=?,sku_id=?,outer_sku_id=?,total_fee=?,payment=?,"
                + "discount_fee=?,adjust_fee=?,sku_properties_name=?,refund_id=?,is_oversold=?,"
                + "end_time=?,consign_time=?,shipping_type=?,bind_oid=?,logistics_company=?,"
                + "invoice_no=?,divide_order_fee=?,part_mjz_discount=?,store_code=?,refund_status=?,"
                + "outer_iid=?,buyer_rate=?,seller_rate=? WHERE Oid=? AND manual <> 1";

            // Has seven placeholders, bound in column order inside the promotion loop.
            string sqlCreatePromotion = "INSERT INTO TbPromotion(tid,promotion_name,discount_fee,gift_item_name,gift_item_id,gift_item_num,promotion_id) Values(?,?,?,?,?,?,?)";

            // The lock covers the existence check and the whole transaction, so other methods here
            // that take the same lock cannot write between the check and the insert or update it
            // decides on.
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    connection.Open();

                    // Only tids found in TbTrade get an entry, so a missing key means the trade is
                    // new. The map is also updated after each successful insert further down.
                    Dictionary<long, bool> existsMap = new Dictionary<long, bool>();
                    // These existence queries run before BeginTransaction, one SELECT per trade,
                    // on the same open connection.
                    foreach (Trade trade in trades)
                    {
                        if (IsExists(connection, trade.Tid))
                        {
                            existsMap[trade.Tid] = true;
                        }
                    }

                    SQLiteCommand command = new SQLiteCommand();
                    command.CommandType = CommandType.Text;

                    command.Connection = connection;
                    // One transaction spans every insert and update in the batch, and Commit is
                    // only reached after the last trade.
                    command.Transaction = connection.BeginTransaction();
                    foreach (Trade trade in trades)
                    {
                        // Duplicate tids within one batch are handled through existsMap. If a list
                        // holds tid 5 twice and 5 is not stored, the first copy is inserted and
                        // marks 5 as existing, so the second copy goes through the UPDATE path
                        // instead of failing on the unique tid.
                        if (!existsMap.ContainsKey(trade.Tid))
                        {//不存在
                            command.CommandText = sqlCreateTrade;
                            // The one command object is reused for every statement in the batch,
                            // so the parameters left over from the previous statement must be
                            // cleared before binding new ones.
                            command.Parameters.Clear();
                            // The empty string as the parameter name makes each value bind to the
                            // next "?" in order; the sequence of calls is the only link to the
                            // column list.
                            command.Parameters.AddWithValue(string.Empty, trade.Tid);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerNick);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerNick);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerOpenUid);
                            command.Parameters.AddWithValue(string.Empty, trade.Num);
                            command.Parameters.AddWithValue(string.Empty, trade.NumIid);
                            command.Parameters.AddWithValue(string.Empty, trade.Status);
                            command.Parameters.AddWithValue(string.Empty, trade.Type);
                            command.Parameters.AddWithValue(string.Empty, trade.Price);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerCodFee);
                            command.Parameters.AddWithValue(string.Empty, trade.DiscountFee);
                            command.Parameters.AddWithValue(string.Empty, trade.PointFee);
                            command.Parameters.AddWithValue(string.Empty, trade.HasPostFee);
                            command.Parameters.AddWithValue(string.Empty, trade.TotalFee);
                            command.Parameters.AddWithValue(string.Empty, trade.IsLgtype);
                            command.Parameters.AddWithValue(string.Empty, trade.IsBrandSale);
                            command.Parameters.AddWithValue(string.Empty, trade.IsForceWlb);
                            command.Parameters.AddWithValue(string.Empty, trade.LgAging);
                            command.Parameters.AddWithValue(string.Empty, trade.LgAgingType);
                            command.Parameters.AddWithValue(string.Empty, trade.Created);
                            // When PayTime is null or empty, pay_time takes the creation time
                            // instead. GetTradeList filters and sorts on t.pay_time when
                            // usePaytime is set, so without this fallback such trades would drop
                            // out of pay-time searches.
                            command.Parameters.AddWithValue(string.Empty, string.IsNullOrEmpty(trade.PayTime)?trade.Created:trade.PayTime);//PayTime有可能空
                            command.Parameters.AddWithValue(string.Empty, trade.Modified);
                            command.Parameters.AddWithValue(string.Empty, trade.EndTime);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerMessage);
                            command.Parameters.AddWithValue(string.Empty, trade.AlipayId);
                            command.Parameters.AddWithValue(string.Empty, trade.AlipayNo);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerMemo);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerFlag);
                            command.Parameters.AddWithValue(string.Empty, trade.InvoiceName);
                            // Columns the Trade object does not supply (invoice_type, yfx_fee,
                            // yfx_type, the step fields, send_time and others marked below) are
                            // bound as null to keep the positional count at 77.
                            command.Parameters.AddWithValue(string.Empty, null);//InvoiceType
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerArea);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerEmail);
                            command.Parameters.AddWithValue(string.Empty, trade.HasYfx);
                            command.Parameters.AddWithValue(string.Empty, null);//YfxFee
                            command.Parameters.AddWithValue(string.Empty, null);//YfxType
                            command.Parameters.AddWithValue(string.Empty, trade.HasBuyerMessage);
                            command.Parameters.AddWithValue(string.Empty, trade.AreaId);
                            command.Parameters.AddWithValue(string.Empty, trade.CreditCardFee);
                            command.Parameters.AddWithValue(string.Empty, null);//StepTradeStatus
                            command.Parameters.AddWithValue(string.Empty, null);//StepPaidFee
                            command.Parameters.AddWithValue(string.Empty, null);//SendTime
                            command.Parameters.AddWithValue(string.Empty, trade.ShippingType);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerCodFee);
                            command.Parameters.AddWithValue(string.Empty, trade.ExpressAgencyFee);
                            command.Parameters.AddWithValue(string.Empty, trade.AdjustFee);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerObtainPointFee);
                            command.Parameters.AddWithValue(string.Empty, trade.CodFee);
                            command.Parameters.AddWithValue(string.Empty, trade.TradeFrom);
                            command.Parameters.AddWithValue(string.Empty, trade.CodStatus);
                            command.Parameters.AddWithValue(string.Empty, trade.CanRate);
                            command.Parameters.AddWithValue(string.Empty, trade.CommissionFee);
                            command.Parameters.AddWithValue(string.Empty, trade.TradeMemo);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerRate);
                            command.Parameters.AddWithValue(string.Empty, null);//TradeSource
                            command.Parameters.AddWithValue(string.Empty, null);//SellerCanRate
                            command.Parameters.AddWithValue(string.Empty, null);//IsPartConsign
                            command.Parameters.AddWithValue(string.Empty, null);//IsDaixiao
                            command.Parameters.AddWithValue(string.Empty, trade.RealPointFee);
                            command.Parameters.AddWithValue(string.Empty, trade.Payment);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerRate);
                            command.Parameters.AddWithValue(string.Empty, trade.PostFee);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerAlipayNo);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverCity);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverDistrict);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverName);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverState);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverAddress);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverZip);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverMobile);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverPhone);
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverTown);
                            command.Parameters.AddWithValue(string.Empty, trade.ConsignTime);
                            command.Parameters.AddWithValue(string.Empty, null);//ReceivedPayment
                            command.Parameters.AddWithValue(string.Empty, trade.Is3D);
                            // Only a single company code is stored, taken from the first matching
                            // logistics service tag. DecodeServiceTags turns it back into a
                            // one-tag list when the row is read.
                            command.Parameters.AddWithValue(string.Empty, EncodeServiceTags(trade.ServiceTags));
                            command.Parameters.AddWithValue(string.Empty, trade.TradeAttr);
                            command.Parameters.AddWithValue(string.Empty, trade.Oaid);

                            try
                            {
                                // If this insert fails, none of this trade's orders or promotions
                                // are written, because both follow it in the loop body.
                                command.ExecuteNonQuery();
                            }
                            catch (SQLiteException e)
                            {
                                // A duplicate tid is recognised only by the end of the SQLite
                                // error text. The trade is logged and skipped, with no orders or
                                // promotions and no existsMap entry, and the loop goes on with the
                                // rest of the batch.
                                if (e.Message.EndsWith("column tid is not unique"))
                                {
                                    Utility.WriteLine("create trade:" + trade.Tid + " error, column tid is not unique");
                                    continue;
                                }
                                // Any other SQLite error leaves the loop and the method before
                                // Commit, so nothing from this batch is committed.
                                throw;
                            }
                            // InserOrder changes CommandText on the shared command, which is why
                            // the promotion loop below sets its own CommandText again on every
                            // pass.
                            if(trade.Orders != null)
                            {
                                InserOrder(sqlCreateOrder, command, trade);
                            }
                            if (trade.PromotionDetails != null)
                            {
                                // Promotions are only ever inserted, on the new-trade path. The
                                // update path never touches TbPromotion, so promotion lines stay
                                // as they were first saved.
                                foreach (PromotionDetail promotion in trade.PromotionDetails)
                                {
                                    command.CommandText = sqlCreatePromotion;
                                    command.Parameters.Clear();
                                    command.Parameters.AddWithValue(string.Empty, trade.Tid);
                                    command.Parameters.AddWithValue(string.Empty, promotion.PromotionName);
                                    command.Parameters.AddWithValue(string.Empty, promotion.DiscountFee);
                                    command.Parameters.AddWithValue(string.Empty, promotion.GiftItemName);
                                    command.Parameters.AddWithValue(string.Empty, promotion.GiftItemId);
                                    command.Parameters.AddWithValue(string.Empty, promotion.GiftItemNum);
                                    command.Parameters.AddWithValue(string.Empty, promotion.PromotionId);
                                    command.ExecuteNonQuery();
                                }
                            }
                            // Marks the tid as stored so a later copy of the same tid in this
                            // batch is routed to the UPDATE path.
                            existsMap[trade.Tid] = true;//插入成功
                        }
                        else
                        {//如果已经存在 更新
                            // When this is true, the receiver fields, area_id, alipay_no and oaid
                            // keep whatever the database already holds for this trade.
                            bool isRecvInfoIgnored = false; //收货信息为****号的话，不覆盖数据库中已有的收货信息
                            // Only trades whose TradeFrom is exactly "PD" or "HS" can have their
                            // receiver data kept; for every other source it is always overwritten.
                            if ("PD".Equals(trade.TradeFrom) || "HS".Equals(trade.TradeFrom))//拼多多
                            {
                                // 拼多多面单升级版需求，手机号有星号
                                if (trade.ReceiverMobile != null && trade.ReceiverMobile.IndexOf("*") > 0)
                                {
                                    // IndexOf must be greater than zero, so a mobile such as
                                    // "138****0000" (first star at index 3) counts as masked,
                                    // while a value that starts with "*" does not.
                                    isRecvInfoIgnored = true;
                                }
                                // 获取收货地址信息为空时不覆盖已存在的其他四项收货信息
                                else if (string.IsNullOrEmpty(trade.ReceiverName) && string.IsNullOrEmpty(trade.ReceiverAddress))
                                {
                                    // Both name and address must be empty; a trade with an address
                                    // but no name still overwrites the stored receiver data.
                                    isRecvInfoIgnored = true;
                                }
                            }

                            if (isRecvInfoIgnored)
                            {
                                // Removes eleven assignments (state, city, district, town,
                                // address, name, mobile, phone, area_id, alipay_no and oaid),
                                // which leaves 39 placeholders. alipay_no and oaid are removed
                                // together with their leading comma because they do not end in a
                                // comma in the SQL text. receiver_zip stays in and is still
                                // updated.
                                string ignoredSql = sqlUpdateTrade.Replace("receiver_state=?,", string.Empty)
                                    .Replace("receiver_city=?,", string.Empty)
                                    .Replace("receiver_district=?,", string.Empty)
                                    .Replace("receiver_town=?,", string.Empty)
                                    .Replace("receiver_address=?,", string.Empty)
                                    .Replace("receiver_name=?,", string.Empty)
                                    .Replace("receiver_mobile=?,", string.Empty)
                                    .Replace("receiver_phone=?,", string.Empty)
                                    .Replace("area_id=?,", string.Empty)
                                    .Replace(",alipay_no=?", string.Empty)
                                    .Replace(",oaid=?", string.Empty);
                                command.CommandText = ignoredSql;
                            }
                            else if ("JD".Equals(trade.TradeFrom))
                            {
                                //JD的标签是专门用来识别优质客户的
                                string ignoredSql = sqlUpdateTrade.Replace("seller_flag=?,", string.Empty);
                                // For JD trades only seller_flag is dropped, so a flag already in
                                // the database survives the refresh. This branch cannot meet the
                                // PD/HS one, because isRecvInfoIgnored is only ever set for PD and
                                // HS.
                                command.CommandText = ignoredSql;
                            }
                            else
                            {
                                command.CommandText = sqlUpdateTrade;
                            }

                            // The values below follow sqlUpdateTrade in full order. Each
                            // conditional add skips exactly the value whose assignment was removed
                            // from the chosen SQL, so the placeholder count and the value count
                            // always match.
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue(string.Empty, trade.SellerNick);
                            command.Parameters.AddWithValue(string.Empty, trade.Status);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerCodFee);
                            command.Parameters.AddWithValue(string.Empty, trade.DiscountFee);
                            command.Parameters.AddWithValue(string.Empty, trade.HasPostFee);
                            command.Parameters.AddWithValue(string.Empty, trade.TotalFee);
                            command.Parameters.AddWithValue(string.Empty, trade.LgAging);
                            command.Parameters.AddWithValue(string.Empty, trade.LgAgingType);
                            // Uses the same fallback as the insert path, so a trade that gains a
                            // pay time later replaces the creation time stored there.
                            command.Parameters.AddWithValue(string.Empty, string.IsNullOrEmpty(trade.PayTime)?trade.Created:trade.PayTime);//PayTime有可能空
                            command.Parameters.AddWithValue(string.Empty, trade.Modified);
                            command.Parameters.AddWithValue(string.Empty, trade.EndTime);
                            command.Parameters.AddWithValue(string.Empty, trade.AlipayId);
                            // Leaves out the value for the ",alipay_no=?" fragment removed in the
                            // PD/HS branch.
                            if (!isRecvInfoIgnored)
                            {
                                command.Parameters.AddWithValue(string.Empty, trade.AlipayNo);
                            }
                            command.Parameters.AddWithValue(string.Empty, trade.SellerMemo);
                            // Leaves out the value whose seller_flag assignment was removed in the
                            // JD branch.
                            if (!"JD".Equals(trade.TradeFrom))
                            {//京东前面已删除（对应的update语句）
                                command.Parameters.AddWithValue(string.Empty, trade.SellerFlag);
                            }
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerMessage);
                            // Leaves out the value for the "area_id=?," fragment removed when
                            // receiver data is kept.
                            if (!isRecvInfoIgnored)
                            {
                                command.Parameters.AddWithValue(string.Empty, trade.AreaId);
                            }
                            command.Parameters.AddWithValue(string.Empty, trade.CreditCardFee);
                            command.Parameters.AddWithValue(string.Empty, null);//StepTradeStatus
                            command.Parameters.AddWithValue(string.Empty, null);//StepPaidFee
                            command.Parameters.AddWithValue(string.Empty, trade.ExpressAgencyFee);
                            command.Parameters.AddWithValue(string.Empty, trade.AdjustFee);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerObtainPointFee);
                            command.Parameters.AddWithValue(string.Empty, trade.CodFee);
                            command.Parameters.AddWithValue(string.Empty, trade.CodStatus);
                            command.Parameters.AddWithValue(string.Empty, trade.CanRate);
                            command.Parameters.AddWithValue(string.Empty, trade.CommissionFee);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerRate);
                            command.Parameters.AddWithValue(string.Empty, null);//SellerCanRate
                            command.Parameters.AddWithValue(string.Empty, null);//IsPartConsign
                            command.Parameters.AddWithValue(string.Empty, trade.RealPointFee);
                            command.Parameters.AddWithValue(string.Empty, trade.Payment);
                            command.Parameters.AddWithValue(string.Empty, trade.SellerRate);
                            command.Parameters.AddWithValue(string.Empty, trade.PostFee);
                            command.Parameters.AddWithValue(string.Empty, trade.BuyerAlipayNo);
                            // These six values follow the column order of the UPDATE text (city,
                            // district, town, name, state, address), which is not the order used
                            // by the INSERT.
                            if (!isRecvInfoIgnored)
                            {
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverCity);
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverDistrict);
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverTown);
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverName);
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverState);
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverAddress);
                            }
                            // The zip is written even when the other receiver fields are kept,
                            // because its assignment is never removed from the SQL.
                            command.Parameters.AddWithValue(string.Empty, trade.ReceiverZip);
                            if (!isRecvInfoIgnored)
                            {
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverMobile);
                                command.Parameters.AddWithValue(string.Empty, trade.ReceiverPhone);
                            }
                            command.Parameters.AddWithValue(string.Empty, trade.ConsignTime);
                            command.Parameters.AddWithValue(string.Empty, null);//ReceivedPayment

                            command.Parameters.AddWithValue(string.Empty, trade.InvoiceName);

                            command.Parameters.AddWithValue(string.Empty, trade.TradeAttr);

                            // Leaves out the oaid value, to match the ",oaid=?" fragment removed
                            // for kept receiver data.
                            if (!isRecvInfoIgnored)
                            {
                                command.Parameters.AddWithValue(string.Empty, trade.Oaid);
                            }

                            // The tid goes last because it fills the only placeholder in the WHERE
                            // clause.
                            command.Parameters.AddWithValue(string.Empty, trade.Tid);
                            command.ExecuteNonQuery();

                            // On this path order lines are only updated, matched by oid. An order
                            // line that is not yet in TbOrder is not inserted, and rows with
                            // manual = 1 are left unchanged.
                            if (trade.Orders != null)
                            {
                                foreach (Order order in trade.Orders)
                                {
                                    command.CommandText = sqlUpdateOrder;
                                    command.Parameters.Clear();
                                    // seller_nick is copied from the trade rather than the order,
                                    // so every order line carries its parent trade's nick.
                                    command.Parameters.AddWithValue(string.Empty, trade.SellerNick);
                                    command.Parameters.AddWithValue(string.Empty, order.Status);
                                    command.Parameters.AddWithValue(string.Empty, order.SkuId);
                                    command.Parameters.AddWithValue(string.Empty, order.OuterSkuId);
                                    command.Parameters.AddWithValue(string.Empty, order.TotalFee);
                                    command.Parameters.AddWithValue(string.Empty, order.Payment);
                                    command.Parameters.AddWithValue(string.Empty, order.DiscountFee);
                                    command.Parameters.AddWithValue(string.Empty, order.AdjustFee);
                                    command.Parameters.AddWithValue(string.Empty, order.SkuPropertiesName);
                                    command.Parameters.AddWithValue(string.Empty, order.RefundId);
                                    command.Parameters.AddWithValue(string.Empty, order.IsOversold);
                                    command.Parameters.AddWithValue(string.Empty, order.EndTime);
                                    // consign_time, shipping_type and bind_oid are always set to
                                    // null here, so any values stored for them are cleared on
                                    // every refresh.
                                    command.Parameters.AddWithValue(string.Empty, null);//ConsignTime
                                    command.Parameters.AddWithValue(string.Empty, null);//ShippingType
                                    command.Parameters.AddWithValue(string.Empty, null);//BindOid
                                    command.Parameters.AddWithValue(string.Empty, order.LogisticsCompany);
                                    command.Parameters.AddWithValue(string.Empty, order.InvoiceNo);
                                    command.Parameters.AddWithValue(string.Empty, order.DivideOrderFee);
                                    command.Parameters.AddWithValue(string.Empty, order.PartMjzDiscount);
                                    command.Parameters.AddWithValue(string.Empty, order.StoreCode);
                                    command.Parameters.AddWithValue(string.Empty, order.RefundStatus);
                                    command.Parameters.AddWithValue(string.Empty, order.OuterIid);
                                    command.Parameters.AddWithValue(string.Empty, order.BuyerRate);
                                    command.Parameters.AddWithValue(string.Empty, order.SellerRate);
                                    command.Parameters.AddWithValue(string.Empty, order.Oid);
                                    command.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    // Commit is the only point at which the batch becomes visible; any exception
                    // thrown before it means none of these changes are kept.
                    command.Transaction.Commit();
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Inserts every order line of a new trade with the caller's command and transaction. Each
        /// insert that throws, for example on an oid that is already stored, is ignored and the
        /// next order is attempted, so one bad line never stops the trade from saving.
        /// </summary>
        private static void InserOrder(string sqlInserOrder, SQLiteCommand command, Trade trade)
        {//创建订单
            foreach (Order order in trade.Orders)
            {
                // CommandText is set again on each pass because the caller may have used the
                // command for other SQL; only the parameters change between orders.
                command.CommandText = sqlInserOrder;
                command.Parameters.Clear();
                command.Parameters.AddWithValue(string.Empty, order.Oid);
                command.Parameters.AddWithValue(string.Empty, trade.Tid);
                command.Parameters.AddWithValue(string.Empty, trade.SellerNick);
                command.Parameters.AddWithValue(string.Empty, order.Status);
                command.Parameters.AddWithValue(string.Empty, order.Title);
                command.Parameters.AddWithValue(string.Empty, order.Price);
                command.Parameters.AddWithValue(string.Empty, order.NumIid);
                command.Parameters.AddWithValue(string.Empty, order.ItemMealId);
                command.Parameters.AddWithValue(string.Empty, order.SkuId);
                command.Parameters.AddWithValue(string.Empty, order.Num);
                command.Parameters.AddWithValue(string.Empty, order.OuterSkuId);
                command.Parameters.AddWithValue(string.Empty, order.TotalFee);
                command.Parameters.AddWithValue(string.Empty, order.Payment);
                command.Parameters.AddWithValue(string.Empty, order.DiscountFee);
                command.Parameters.AddWithValue(string.Empty, order.AdjustFee);
                command.Parameters.AddWithValue(string.Empty, order.SkuPropertiesName);
                command.Parameters.AddWithValue(string.Empty, order.RefundId);
                command.Parameters.AddWithValue(string.Empty, order.IsOversold);
                command.Parameters.AddWithValue(string.Empty, order.EndTime);
                command.Parameters.AddWithValue(string.Empty, null);//ConsignTime
                command.Parameters.AddWithValue(string.Empty, null);//ShippingType
                command.Parameters.AddWithValue(string.Empty, null);//BindOid
                command.Parameters.AddWithValue(string.Empty, order.LogisticsCompany);
                command.Parameters.AddWithValue(string.Empty, order.InvoiceNo);
                command.Parameters.AddWithValue(string.Empty, order.IsDaixiao);
                command.Parameters.AddWithValue(string.Empty, order.DivideOrderFee);
                command.Parameters.AddWithValue(string.Empty, order.PartMjzDiscount);
                command.Parameters.AddWithValue(string.Empty, order.StoreCode);
                command.Parameters.AddWithValue(string.Empty, order.ItemMealName);
                command.Parameters.AddWithValue(string.Empty, order.PicPath);
                command.Parameters.AddWithValue(string.Empty, order.RefundStatus);
                command.Parameters.AddWithValue(string.Empty, order.OuterIid);
                command.Parameters.AddWithValue(string.Empty, order.BuyerRate);
                command.Parameters.AddWithValue(string.Empty, order.SellerRate);
                command.Parameters.AddWithValue(string.Empty, order.SellerType);
                command.Parameters.AddWithValue(string.Empty, order.Cid);
                // New order lines are always stored with manual false, so sqlUpdateOrder's manual
                // <> 1 condition lets later refreshes update them.
                command.Parameters.AddWithValue(string.Empty, false); // manual
                command.Parameters.AddWithValue(string.Empty,order.Shipper);

                try
                {
                    // The empty catch swallows every exception type, not only unique-key errors;
                    // the trade row itself is still committed with the rest of the batch.
                    command.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    //存在不唯一的情况也不用管，但是能执行一次就行了
                }
            }
        }

        /// <summary>
        /// Returns true only for these eleven exact, case-sensitive source codes (JD, WD, YZ, ZH,
        /// AL, PD, AS, DY, KS, HS, WX). A null or any other value, including lower-case codes,
        /// gives false.
        /// </summary>
        public static bool IsNotTBTrade(string tradeFrom)
        {
            return "JD".Equals(tradeFrom) || "WD".Equals(tradeFrom) || "YZ".Equals(tradeFrom) || "ZH".Equals(tradeFrom)
                || "AL".Equals(tradeFrom) || "PD".Equals(tradeFrom) || "AS".Equals(tradeFrom) || "DY".Equals(tradeFrom) || "KS".Equals(tradeFrom)
                || "HS".Equals(tradeFrom) || "WX".Equals(tradeFrom);
        }

        /// <summary>
        /// Runs on the caller's open connection and without its own lock, because SaveTrades
        /// already holds SqliteHelper.locker when it calls this. ExecuteScalar returns null when no
        /// row matches, which is what the result is checked against.
        /// </summary>
        private static bool IsExists(SQLiteConnection connection, long tid)
        {
            SQLiteCommand command = new SQLiteCommand();
            SqliteHelper.PrepareCommand(command, connection, "SELECT tid FROM TbTrade WHERE tid=?", new object[] { tid });
            object value = command.ExecuteScalar();
            return value != null;
        }

        /// <summary>
        /// Returns true as soon as one fenxiao-type row exists for the nick; limit 1 stops the scan
        /// at the first match.
        /// </summary>
        public static bool HasFenXiaoTrade(string nick)
        {
            object value = SqliteHelper.ExecuteScalar("SELECT 1 FROM TBTrade WHERE seller_nick=? and type='fenxiao' limit 1", new object[] { nick });
            if (value == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The flag picks "type='fenxiao'" or "type &lt;&gt;'fenxiao'". Under SQL comparison rules
        /// a row whose type is NULL matches neither form, so it is never returned by either call.
        /// The value is ordered as stored, and null is returned when the nick has no matching row.
        /// </summary>
        public static string GetLastModified(string nick, bool isFenxiao)
        {
            object value = SqliteHelper.ExecuteScalar("SELECT modified FROM TBTrade WHERE seller_nick=? and type" + (isFenxiao ? "=" : " <>") + "'fenxiao' Order by modified desc limit 1", new object[] { nick });
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// 获取京东TBTrade里modified的最后时间（普通交易的最后更新时间)
        /// </summary>
        /// <param name="nick"></param>
        /// <returns></returns>
        public static string GetJDLastModified(string nick, bool onlyWAIT_SELLER_SEND_GOODS)
        {
            // The flag chooses between status equal to and status not equal to
            // WAIT_SELLER_SEND_GOODS. Fenxiao rows are always left out, and null comes back when
            // nothing matches.
            object value = SqliteHelper.ExecuteScalar
                (
                    "SELECT modified FROM TBTrade "
                    + "WHERE seller_nick=? and type<>'fenxiao' and "
                    + (onlyWAIT_SELLER_SEND_GOODS ? "status='WAIT_SELLER_SEND_GOODS'" : "status<>'WAIT_SELLER_SEND_GOODS'")
                    + " Order by modified desc limit 1"
                    , new object[] { nick }
                );
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Returns the seller's trades in a time window, newest first, with orders and promotions
        /// attached. The window, the nick filter and the optional status are turned into one WHERE
        /// fragment, and the same fragment and arguments are used for all three queries, so the
        /// child rows always come from the same set of trades.
        /// </summary>
        public static List<Trade> GetTradeList(string sellerNick, string startTime, string endTime, bool usePaytime, string status)
        {
            StringBuilder whereSql = new StringBuilder();
            string orderBy = null;
            if (usePaytime)
            {
                // Both ends of the window are inclusive, and the bounds are inlined as quoted text
                // with single quotes doubled by EscapeSqlText.
                whereSql.AppendFormat(" t.pay_time>='{0}' and t.pay_time<='{1}'", EscapeSqlText(startTime), EscapeSqlText(endTime));
                orderBy = " order by t.pay_time desc";
            }
            else
            {
                whereSql.AppendFormat(" t.created>='{0}' and t.created<='{1}'", EscapeSqlText(startTime), EscapeSqlText(endTime));
                orderBy = " order by t.created desc";
            }

            List<object> parameters = new List<object>();
            // A nick that starts with "(" is read as a list such as "('shopA','shopB')" and turned
            // into "(?,?)" with bound values. Any other nick is inlined as one quoted value with
            // its quotes doubled.
            if (sellerNick.StartsWith("("))
            {
                whereSql.AppendFormat(" and t.seller_nick in {0}", BuildNickListParameters(sellerNick, parameters));
            }
            else
            {
                whereSql.AppendFormat(" and t.seller_nick='{0}'", sellerNick.Replace("'", "''"));
            }
            // A null or empty status adds no status filter at all.
            if (!string.IsNullOrEmpty(status))
            {
                whereSql.AppendFormat(" and t.status='{0}'", EscapeSqlText(status));
            }
            // whereArgs stays null for a single nick, since that case adds no placeholders; only
            // the list form binds values.
            object[] whereArgs = parameters.Count > 0 ? parameters.ToArray() : null;

            SQLiteCommand command = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    //---获取trade列表
                    SqliteHelper.PrepareCommand(command, connection, "SELECT * FROM TbTrade t WHERE " + whereSql.ToString() + orderBy, whereArgs);
                    // CommandBehavior.CloseConnection closes the connection as soon as this reader
                    // is closed, and the same applies to the two readers that follow.
                    SQLiteDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    List<Trade> trades = new List<Trade>();
                    while (reader.Read())
                    {
                        Trade trade = PopTradeFromReader(reader);
                        trades.Add(trade);
                    }
                    reader.Close();

                    //---获取订单列表
                    SqliteHelper.PrepareCommand(command, connection, "SELECT * FROM TbOrder o,TbTrade t WHERE o.tid=t.tid and " + whereSql.ToString() + " order by o.tid", whereArgs);
                    // The order query joins TbTrade only to apply the trade filter, and ordering
                    // by o.tid keeps each trade's order lines next to each other, which the
                    // grouping loop below needs.
                    reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    List<Order> orders = new List<Order>();
                    while (reader.Read())
                    {
                        orders.Add(PopOrderFromReader(reader));
                    }
                    reader.Close();

                    //---填充订单到关联的Trade里	
                    Trade ownerTrade = new Trade();
                    // A placeholder owner with tid 0 guarantees that the first order with a
                    // positive tid triggers a lookup.
                    ownerTrade.Orders = new List<Order>();
                    foreach (Order order in orders)
                    {
                        // Order lines with tid 0 or lower, including rows whose tid was NULL and
                        // read back as 0, are skipped.
                        if (order.Tid <= 0)
                        {
                            continue;//订单没有关联的trade，无需处理
                        }
                        // A lookup happens only when the tid changes. Because the rows are sorted
                        // by tid, each trade is looked up once and its Orders list is rebuilt from
                        // the rows that follow.
                        if (order.Tid != ownerTrade.Tid)
                        {//找ownerTrade
                            ownerTrade = FindTrade(trades, order.Tid);
                            if (ownerTrade == null)
                            {//没找到,则使用一个tid一样的空的trade
                                ownerTrade = new Trade();
                                ownerTrade.Tid = order.Tid;
                            }
                            // The list is replaced rather than appended to, so a trade's Orders
                            // hold only the rows read here. If no trade was found, the rows go
                            // into a detached Trade that is not part of the returned list.
                            ownerTrade.Orders = new List<Order>();
                        }
                        // Fenxiao SKU names are converted again on read. A name that has already
                        // been converted holds no full-width colon, so ParseFenxiaoSkuName returns
                        // it unchanged.
                        if ("fenxiao".Equals(ownerTrade.Type))
                        {
                            order.SkuPropertiesName = ParseFenxiaoSkuName(order.SkuPropertiesName);
                        }
                        ownerTrade.Orders.Add(order);
                    }

                    //---获取促销列表
                    SqliteHelper.PrepareCommand(command, connection, "SELECT * FROM TbPromotion p,TbTrade t WHERE p.tid=t.tid and " + whereSql.ToString() + " order by p.tid", whereArgs);
                    // Uses the same join and filter as the order query, sorted by p.tid so the
                    // grouping below sees each trade's promotions together.
                    reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    List<PromotionDetail> promotionDetails = new List<PromotionDetail>();
                    while (reader.Read())
                    {
                        promotionDetails.Add(PopPromotionFromReader(reader));
                    }
                    reader.Close();

                    //---填充促销到trade里
                    ownerTrade = new Trade();
                    // Follows the same grouping as the orders: skip tids of zero or lower, look up
                    // the trade when the tid changes, and start a fresh PromotionDetails list for
                    // it. A trade with no promotion rows keeps a null PromotionDetails.
                    foreach (PromotionDetail pd in promotionDetails)
                    {
                        if (pd.Tid <= 0)
                        {
                            continue;//促销没有关联的trade，无需处理
                        }
                        if (pd.Tid != ownerTrade.Tid)
                        {//找ownerTrade
                            ownerTrade = FindTrade(trades, pd.Tid);
                            if (ownerTrade == null)
                            {//没找到,则使用一个tid一样的空的trade
                                ownerTrade = new Trade();
                                ownerTrade.Tid = pd.Tid;
                            }
                            ownerTrade.PromotionDetails = new List<PromotionDetail>();
                        }
                        ownerTrade.PromotionDetails.Add(pd);
                    }
                    connection.Close();
                    return trades;
                }
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can be placed inside a quoted SQL literal; for
        /// example O'Neil becomes O''Neil. Null is returned as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a quoted, comma-separated nick list into one "?" per nick and adds the unquoted
        /// nicks to parameters in the same order. For example "('shopA', 'it''s')" yields "(?,?)"
        /// and the values shopA and it's.
        /// </summary>
        private static string BuildNickListParameters(string nickList, List<object> parameters)
        {
            // The pattern needs the whole string to be a parenthesised list of one or more
            // single-quoted items, with "''" as the only way to write a quote inside an item. Text
            // such as "()" or a nick without quotes throws ArgumentException before any SQL is
            // built.
            if (!Regex.IsMatch(nickList, @"^\(\s*'(?:[^']|'')*'(?:\s*,\s*'(?:[^']|'')*')*\s*\)$"))
            {
                throw new ArgumentException("invalid seller nick list", "sellerNick");
            }
            StringBuilder placeholders = new StringBuilder("(");
            bool first = true;
            foreach (Match match in Regex.Matches(nickList, @"'((?:[^']|'')*)'"))
            {
                if (!first)
                {
                    placeholders.Append(",");
                }
                first = false;
                placeholders.Append("?");
                // Group 1 holds the text between the outer quotes, and each doubled quote is
                // reduced to one because the value is bound as a parameter, not inlined.
                parameters.Add(match.Groups[1].Value.Replace("''", "'"));
            }
            placeholders.Append(")");
            return placeholders.ToString();
        }

        /// <summary>
        /// 获取交易的值数组（按tids顺序排序）
        /// </summary>
        /// <param name="fields">要返回的字段，用","分隔</param>
        /// <param name="tids"></param>
        /// <returns></returns>
        public static List<object[]> GetTradeValuesList(string fields, List<long> tids)
        {
            // Field names are inlined into the SELECT, so only comma-separated identifiers, each
            // optionally prefixed by an alias and a dot, or "*", are accepted. "t.tid, status"
            // passes, while anything with spaces inside a name, quotes or operators throws
            // ArgumentException, as does a null list.
            if (fields == null || !Regex.IsMatch(fields, @"^\s*(?:\w+\.)?(?:\w+|\*)(?:\s*,\s*(?:\w+\.)?(?:\w+|\*))*\s*$"))
            {
                throw new ArgumentException("invalid field list", "fields");
            }
            StringBuilder whereSql = new StringBuilder();
            // The query has no ORDER BY, so rows come back in the order SQLite returns them; to
            // pair rows with tids, a caller has to include a tid column in fields.
            whereSql.AppendFormat("SELECT {0} FROM TbTrade t WHERE tid in(", fields);
            // Tids are longs and are appended as numbers, so they need no quoting. For tids 11, 12
            // and 13 the clause becomes "tid in(11,12,13)".
            for (int i = 0; i < tids.Count; i++)
            {
                whereSql.Append(tids[i]);
                if (i < tids.Count - 1)
                {
                    whereSql.Append(",");
                }
            }
            whereSql.Append(")");

            SQLiteCommand command = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    SqliteHelper.PrepareCommand(command, connection, whereSql.ToString(), null);
                    SQLiteDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    List<object[]> list = new List<object[]>();
                    while (reader.Read())
                    {
                        // Each row becomes an object array sized to the selected column count,
                        // with values in the same order as the fields list (or table order for
                        // "*").
                        object[] item = new object[reader.FieldCount];
                        reader.GetValues(item);
                        list.Add(item);
                    }
                    reader.Close();
                    connection.Close();
                    return list;
                }
            }
        }

        /// <summary>
        /// Loads one trade by tid with all its order lines and promotions, or returns null when no
        /// trade row exists. The tid is a long, so inlining it into the SQL text cannot inject
        /// anything.
        /// </summary>
        public static Trade GetTrade(long tid)
        {
            SQLiteCommand command = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    //---获取trade列表
                    SqliteHelper.PrepareCommand(command, connection, "SELECT * FROM TbTrade t WHERE tid=" + tid.ToString() + " limit 1", null);
                    // With CommandBehavior.CloseConnection, closing this reader also closes the
                    // connection before the order and promotion queries are prepared.
                    SQLiteDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    Trade trade = null;
                    if (reader.Read())
                    {
                        trade = PopTradeFromReader(reader);
                    }
                    reader.Close();

                    // Order lines and promotions are only read when the trade row exists; stray
                    // child rows for a missing tid are never loaded.
                    if (trade != null)
                    {
                        //---获取订单列表
                        SqliteHelper.PrepareCommand(command, connection, "SELECT * FROM TbOrder o WHERE tid=" + tid.ToString() + " order by o.tid", null);
                        // Unlike GetTradeList, the order lines are assigned straight to
                        // trade.Orders, with no fenxiao SKU-name conversion.
                        reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                        List<Order> orders = new List<Order>();
                        while (reader.Read())
                        {
                            orders.Add(PopOrderFromReader(reader));
                        }
                        reader.Close();

                        //---填充订单到关联的Trade里	
                        trade.Orders = orders;

                        //---获取促销列表
                        SqliteHelper.PrepareCommand(command, connection, "SELECT * FROM TbPromotion p WHERE tid=" + tid.ToString(), null);
                        reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                        List<PromotionDetail> promotionDetails = new List<PromotionDetail>();
                        while (reader.Read())
                        {
                            promotionDetails.Add(PopPromotionFromReader(reader));
                        }
                        reader.Close();

                        //---填充促销到trade里
                        trade.PromotionDetails = promotionDetails;
                    }

                    connection.Close();
                    return trade;
                }
            }
        }

        /// <summary>
        /// A linear search that returns the first trade with the tid, or null. GetTradeList calls
        /// it once per distinct tid among the child rows.
        /// </summary>
        private static Trade FindTrade(List<Trade> trades, long tid)
        {
            foreach (Trade trade in trades)
            {
                if (trade.Tid == tid)
                {
                    return trade;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes a seller's trades created more than dayago days before AppCache.SystemTime,
        /// together with their order lines, promotions and refunds. With dayago 30, any row whose
        /// created value is earlier than the cutoff 30 days back is removed. Any error is logged
        /// and the transaction is not committed.
        /// </summary>
        public static void Clear(string sellerNick, int dayago)
        {
            try
            {
                DateTime date = AppCache.SystemTime;
                date = date.AddDays(-dayago);
                // The cutoff is formatted as "yyyy-MM-dd HH:mm:ss" and compared with the created
                // column as the bound value.
                string dateString = date.ToString("yyyy-MM-dd HH:mm:ss");
                lock (SqliteHelper.locker)
                {
                    using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                    {
                        connection.Open();

                        SQLiteCommand command = new SQLiteCommand();
                        command.CommandType = CommandType.Text;

                        command.Connection = connection;
                        command.Transaction = connection.BeginTransaction();

                        // Order lines and promotions are deleted first because their subqueries
                        // find tids through TbTrade. Deleting the trades first would leave nothing
                        // for those subqueries to match.
                        command.CommandText = "DELETE FROM TbOrder WHERE tid in (SELECT tid FROM TbTrade WHERE seller_nick=? AND created<?)";
                        command.Parameters.AddWithValue(string.Empty, sellerNick);
                        command.Parameters.AddWithValue(string.Empty, dateString);
                        command.ExecuteNonQuery();

                        // The two parameters bound above are not cleared, so the nick and cutoff
                        // are reused by each following DELETE that has the same two placeholders.
                        command.CommandText = "DELETE FROM TbPromotion WHERE tid in (SELECT tid FROM TbTrade WHERE seller_nick=? AND created<?)";
                        command.ExecuteNonQuery();

                        command.CommandText = "DELETE FROM TbTrade WHERE seller_nick=? AND created<?";
                        command.ExecuteNonQuery();
                        // Refunds are removed by their own seller_nick and created columns, not
                        // through the trade tids.
                        command.CommandText = "DELETE FROM TbRefund WHERE seller_nick=? AND created<?";
                        command.ExecuteNonQuery();
                        // Waybill rows are only purged when dayago is positive. The cutoff is
                        // compared as a timestamp value from SqliteHelper.ParseTimeStamp rather
                        // than as text, because this table stores Created in that form.
                        if (dayago > 0) {
                            command.CommandText =
                                "DELETE FROM WlbWaybillCodeV2 WHERE SellerNick=? AND Created<" +
                                SqliteHelper.ParseTimeStamp(Utility.ParseDateTime(dateString));
                            command.ExecuteNonQuery();
                        }
                        command.Transaction.Commit();
                        connection.Close();
                        Utility.WriteLine("TBTradeManager.Clear before " + dateString);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are written to the log and not rethrown, so callers get no sign that
                // the cleanup failed.
                Utility.WriteLine(e);
            }
        }

        /// <summary>
        /// 读取trade
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static Trade PopTradeFromReader(SQLiteDataReader dr)
        {
            // Builds a Trade from the current row by column name. NULL columns become 0, false or
            // null through the Get*Value helpers, and money columns pass through
            // Utility.FormatMoney.
            Trade trade = new Trade();
            trade.Tid = GetLongValue(dr["tid"]);
            trade.SellerNick = GetStringValue(dr["seller_nick"]);
            trade.BuyerNick = GetStringValue(dr["buyer_nick"]);
            trade.BuyerOpenUid = GetStringValue(dr["buyer_open_uid"]);
            trade.Num = GetLongValue(dr["num"]);
            trade.NumIid = GetLongValue(dr["num_iid"]);
            trade.Status = GetStringValue(dr["status"]);
            trade.Type = GetStringValue(dr["type"]);
            trade.Price = Utility.FormatMoney(GetStringValue(dr["price"]));
            trade.SellerCodFee = Utility.FormatMoney(GetStringValue(dr["seller_cod_fee"]));
            trade.DiscountFee = Utility.FormatMoney(GetStringValue(dr["discount_fee"]));
            trade.PointFee = GetLongValue(dr["point_fee"]);
            trade.HasPostFee = GetBooleanValue(dr["has_post_fee"]);
            trade.TotalFee = Utility.FormatMoney(GetStringValue(dr["total_fee"]));
            trade.IsLgtype = GetBooleanValue(dr["is_lgtype"]);
            trade.IsBrandSale = GetBooleanValue(dr["is_brand_sale"]);
            trade.IsForceWlb = GetBooleanValue(dr["is_force_wlb"]);
            trade.LgAging = GetStringValue(dr["lg_aging"]);
            trade.LgAgingType = GetStringValue(dr["lg_aging_type"]);
            trade.Created = GetStringValue(dr["created"]);
            trade.PayTime = GetStringValue(dr["pay_time"]);
            trade.Modified = GetStringValue(dr["modified"]);
            trade.EndTime = GetStringValue(dr["end_time"]);
            trade.BuyerMessage = GetStringValue(dr["buyer_message"]);
            trade.AlipayId = GetLongValue(dr["alipay_id"]);
            trade.AlipayNo = GetStringValue(dr["alipay_no"]);
            trade.SellerMemo = GetStringValue(dr["seller_memo"]);
            trade.SellerFlag = GetLongValue(dr["seller_flag"]);
            trade.InvoiceName = GetStringValue(dr["invoice_name"]);
            trade.BuyerArea = GetStringValue(dr["buyer_area"]);
            trade.BuyerEmail = GetStringValue(dr["buyer_email"]);
            trade.HasYfx = GetBooleanValue(dr["has_yfx"]);
            trade.HasBuyerMessage = GetBooleanValue(dr["has_buyer_message"]);
            trade.AreaId = GetStringValue(dr["area_id"]);
            trade.CreditCardFee = Utility.FormatMoney(GetStringValue(dr["credit_card_fee"]));
            trade.ShippingType = GetStringValue(dr["shipping_type"]);
            trade.BuyerCodFee = Utility.FormatMoney(GetStringValue(dr["buyer_cod_fee"]));
            trade.ExpressAgencyFee = Utility.FormatMoney(GetStringValue(dr["express_agency_fee"]));
            trade.AdjustFee = Utility.FormatMoney(GetStringValue(dr["adjust_fee"]));
            trade.BuyerObtainPointFee = GetLongValue(dr["buyer_obtain_point_fee"]);
            trade.CodFee = Utility.FormatMoney(GetStringValue(dr["cod_fee"]));
            trade.TradeFrom = GetStringValue(dr["trade_from"]);
            trade.CodStatus = GetStringValue(dr["cod_status"]);
            trade.CanRate = GetBooleanValue(dr["can_rate"]);
            trade.CommissionFee = Utility.FormatMoney(GetStringValue(dr["commission_fee"]));
            trade.TradeMemo = GetStringValue(dr["trade_memo"]);
            trade.BuyerRate = GetBooleanValue(dr["buyer_rate"]);
            trade.RealPointFee = GetLongValue(dr["real_point_fee"]);
            trade.Payment = Utility.FormatMoney(GetStringValue(dr["payment"]));
            trade.SellerRate = GetBooleanValue(dr["seller_rate"]);
            trade.PostFee = Utility.FormatMoney(GetStringValue(dr["post_fee"]));
            trade.BuyerAlipayNo = GetStringValue(dr["buyer_alipay_no"]);
            trade.ReceiverCity = GetStringValue(dr["receiver_city"]);
            trade.ReceiverDistrict = GetStringValue(dr["receiver_district"]);
            trade.ReceiverTown = GetStringValue(dr["receiver_town"]);
            trade.ReceiverName = GetStringValue(dr["receiver_name"]);
            trade.ReceiverState = GetStringValue(dr["receiver_state"]);
            trade.ReceiverAddress = GetStringValue(dr["receiver_address"]);
            trade.ReceiverZip = GetStringValue(dr["receiver_zip"]);
            trade.ReceiverMobile = GetStringValue(dr["receiver_mobile"]);
            trade.ReceiverPhone = GetStringValue(dr["receiver_phone"]);
            trade.ConsignTime = GetStringValue(dr["consign_time"]);
            // available_confirm_fee is the column that SaveTradeWeight writes its values to, so
            // this property carries that stored value.
            trade.AvailableConfirmFee = GetStringValue(dr["available_confirm_fee"]);
            trade.Is3D = GetBooleanValue(dr["is_3D"]);
            // Rebuilds the service-tag list from the stored company code; a null or empty column
            // leaves ServiceTags null.
            trade.ServiceTags = DecodeServiceTags(GetStringValue(dr["service_tags"]));
            trade.TradeAttr = GetStringValue(dr["trade_attr"]);
            trade.Oaid = GetStringValue(dr["oaid"]);
            if (trade.Tid==118380794290)
            {
                Utility.WriteLine(trade.Status);
            }

            return trade;
        }

        /// <summary>
        /// 读取order
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static Order PopOrderFromReader(SQLiteDataReader dr)
        {
            // Maps one TbOrder row. With the "SELECT *" join in GetTradeList the row also carries
            // TbTrade columns, and values are looked up by name only.
            Order order = new Order();
            order.Oid = GetLongValue(dr["oid"]);
            order.Tid = GetLongValue(dr["tid"]);
            order.SellerNick = GetStringValue(dr["seller_nick"]);
            order.Status = GetStringValue(dr["status"]);
            order.Title = GetStringValue(dr["title"]);
            order.Price = Utility.FormatMoney(GetStringValue(dr["price"]));
            order.NumIid = GetLongValue(dr["num_iid"]);
            order.ItemMealId = GetLongValue(dr["item_meal_id"]);
            order.SkuId = GetStringValue(dr["sku_id"]);
            order.Num = GetLongValue(dr["num"]);
            order.OuterSkuId = GetStringValue(dr["outer_sku_id"]);
            order.TotalFee = Utility.FormatMoney(GetStringValue(dr["total_fee"]));
            order.Payment = Utility.FormatMoney(GetStringValue(dr["payment"]));
            order.DiscountFee = Utility.FormatMoney(GetStringValue(dr["discount_fee"]));
            order.AdjustFee = Utility.FormatMoney(GetStringValue(dr["adjust_fee"]));
            order.SkuPropertiesName = GetStringValue(dr["sku_properties_name"]);
            order.RefundId = GetLongValue(dr["refund_id"]);
            order.IsOversold = GetBooleanValue(dr["is_oversold"]);
            order.EndTime = GetStringValue(dr["end_time"]);
            order.LogisticsCompany = GetStringValue(dr["logistics_company"]);
            order.InvoiceNo = GetStringValue(dr["invoice_no"]);
            order.IsDaixiao = GetBooleanValue(dr["is_daixiao"]);
            order.DivideOrderFee = Utility.FormatMoney(GetStringValue(dr["divide_order_fee"]));
            order.PartMjzDiscount = Utility.FormatMoney(GetStringValue(dr["part_mjz_discount"]));
            order.StoreCode = GetStringValue(dr["store_code"]);
            order.ItemMealName = GetStringValue(dr["item_meal_name"]);
            order.PicPath = GetStringValue(dr["pic_path"]);
            order.RefundStatus = GetStringValue(dr["refund_status"]);
            order.OuterIid = GetStringValue(dr["outer_iid"]);
            order.BuyerRate = GetBooleanValue(dr["buyer_rate"]);
            order.SellerRate = GetBooleanValue(dr["seller_rate"]);
            order.SellerType = GetStringValue(dr["seller_type"]);
            order.Cid = GetLongValue(dr["cid"]);
            // Reads the manual flag that sqlUpdateOrder checks, so callers can see which lines are
            // protected from refreshes.
            order.Manual = GetBooleanValue(dr["manual"]);
            order.Shipper = GetStringValue(dr["shipper"]);
            return order;
        }

        /// <summary>
        /// 读取promotionDetail
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static PromotionDetail PopPromotionFromReader(SQLiteDataReader dr)
        {
            // Maps one TbPromotion row; only discount_fee passes through money formatting, and the
            // gift and promotion ids stay as strings.
            PromotionDetail promotionDetail = new PromotionDetail();
            promotionDetail.Tid = GetLongValue(dr["tid"]);
            promotionDetail.PromotionName = GetStringValue(dr["promotion_name"]);
            promotionDetail.DiscountFee = Utility.FormatMoney(GetStringValue(dr["discount_fee"]));
            promotionDetail.GiftItemName = GetStringValue(dr["gift_item_name"]);
            promotionDetail.GiftItemId = GetStringValue(dr["gift_item_id"]);
            promotionDetail.GiftItemNum = GetStringValue(dr["gift_item_num"]);
            promotionDetail.PromotionId = GetStringValue(dr["promotion_id"]);
            return promotionDetail;
        }
        /// <summary>
        /// 把分销单数据转换为交易数据结构（目的是为了方便统一处理，减少分支代码）
        /// </summary>
        /// <param name="nick"></param>
        /// <param name="purchaseOrders"></param>
        /// <returns></returns>
        public static List<Trade> ParseTrades(string nick, List<PurchaseOrder> purchaseOrders)
        {
            // A null input gives null, not an empty list, so callers have to check for it before
            // saving.
            if (purchaseOrders == null)
            {
                return null;
            }
            // Matches a bracketed "(yyyy-MM-dd HH:mm:ss)" time stamp followed by one more
            // bracketed group, taken lazily, and is used below to cut such pairs out of the memo.
            Regex regex = new Regex(@"\([0-9]{4}-[0-9]{2}-[0-9]{2} [0-9]{2}:[0-9]{2}:[0-9]{2}\)\(.*?\)");
            List<Trade> trades = new List<Trade>();
            foreach (PurchaseOrder po in purchaseOrders)
            {
                Trade trade = new Trade();
                // Marking the trade "fenxiao" is what lets GetLastModified, HasFenXiaoTrade and
                // GetTradeList's SKU conversion tell these trades apart from ordinary ones.
                trade.Type = "fenxiao";
                trade.Tid = po.Id;
                trade.Status = po.Status;
                // This one status is folded into WAIT_BUYER_CONFIRM_GOODS, and every other status
                // is kept as received.
                if("WAIT_BUYER_CONFIRM_GOODS_ACOUNTED".Equals(trade.Status))
                {
                    trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                }
                trade.SellerNick = nick;
                trade.BuyerNick = po.DistributorUsername;
                trade.Created = po.Created;
                trade.Modified = po.Modified;
                trade.PayTime = po.PayTime;
                trade.PostFee = po.PostFee;
                trade.TotalFee = po.TotalFee;
                trade.Payment = po.DistributorPayment;
                // The four shipping codes are mapped to lower-case trade shipping types; any other
                // code leaves ShippingType null.
                if (po.Shipping != null)
                {
                    switch (po.Shipping)
                    {
                        case "FAST": trade.ShippingType = "express"; break;
                        case "EMS": trade.ShippingType = "ems"; break;
                        case "SELLER": trade.ShippingType = "free"; break;
                        case "ORDINARY": trade.ShippingType = "post"; break;
                        default: break;
                    }
                }
                if (po.Receiver != null)
                {
                    trade.ReceiverName = po.Receiver.Name;
                    trade.ReceiverState = po.Receiver.State;
                    trade.ReceiverCity = po.Receiver.City;
                    trade.ReceiverDistrict = po.Receiver.District;
                    trade.ReceiverAddress = po.Receiver.Address;
                    trade.ReceiverZip = po.Receiver.Zip;
                    trade.ReceiverMobile = po.Receiver.MobilePhone;
                    trade.ReceiverPhone = po.Receiver.Phone;
                    trade.Oaid = po.Receiver.Oaid;
                }
                // The memo becomes the buyer message after every time-stamp pair is removed and
                // the distributor label prefix is stripped. The prefix appears with and without a
                // space before the colon, so both forms are replaced.
                if (!string.IsNullOrEmpty(po.Memo))
                {
                    trade.BuyerMessage = regex.Replace(po.Memo, string.Empty);
                    trade.BuyerMessage = trade.BuyerMessage.Replace("分销商" + trade.BuyerNick + " :", string.Empty);
                    trade.BuyerMessage = trade.BuyerMessage.Replace("分销商" + trade.BuyerNick + ":", string.Empty);
                }
                trade.SellerFlag = po.SupplierFlag;
                trade.SellerMemo = po.SupplierMemo;
                // A missing AlipayNo is replaced with a fixed text, so the stored alipay_no is
                // never null for these trades.
                if (po.AlipayNo != null)
                {
                    trade.AlipayNo = po.AlipayNo;
                }
                else
                {
                    trade.AlipayNo = "非支付宝付款";
                }
                // Purchase orders carry no trade discount here, so DiscountFee is always the
                // string "0".
                trade.DiscountFee = "0";
                if (po.SubPurchaseOrders != null)
                {
                    trade.Orders = new List<Order>();
                    long totalNum = 0;
                    foreach (SubPurchaseOrder spo in po.SubPurchaseOrders)
                    {
                        Order order = new Order();
                        order.SellerType = "fenxiao";
                        // The line's FenxiaoId becomes the oid, which is the key sqlUpdateOrder
                        // uses to find the line on later refreshes.
                        order.Oid = spo.FenxiaoId;
                        order.Title = spo.Title;
                        order.Price = spo.Price;
                        order.Num = spo.Num;
                        totalNum += order.Num;
                        // An order line's total is what the distributor paid, not the line's own
                        // TotalFee; the difference between the two is kept in AdjustFee.
                        order.TotalFee = spo.DistributorPayment;
                        // For a line with TotalFee "100" and DistributorPayment "90", AdjustFee
                        // becomes "10", which is the double result turned back into text.
                        order.AdjustFee = (Utility.ParseDouble(spo.TotalFee) - Utility.ParseDouble(spo.DistributorPayment)).ToString();
                        order.NumIid = spo.ItemId;
                        // SkuId is only set for positive ids, so a zero id leaves the field null
                        // instead of storing "0".
                        if (spo.SkuId > 0)
                        {
                            order.SkuId = spo.SkuId.ToString();
                        }
                        if (!string.IsNullOrEmpty(spo.ItemOuterId))
                        {
                            order.OuterIid = spo.ItemOuterId;
                        }
                        if (!string.IsNullOrEmpty(spo.SkuOuterId))
                        {
                            order.OuterSkuId = spo.SkuOuterId;
                        }
                        order.SkuPropertiesName = ParseFenxiaoSkuName(spo.SkuProperties);
                        order.Status = spo.Status;
                        // Refund status starts as NO_REFUND; TRADE_REFUNDING maps to
                        // WAIT_SELLER_AGREE, TRADE_REFUNDED maps to SUCCESS, and any other line
                        // status keeps NO_REFUND.
                        order.RefundStatus = "NO_REFUND";
                        if ("TRADE_REFUNDING".Equals(spo.Status))
                        {
                            order.RefundStatus = "WAIT_SELLER_AGREE";
                        }
                        else if ("TRADE_REFUNDED".Equals(spo.Status))
                        {
                            order.RefundStatus = "SUCCESS";
                        }
                        // Every line gets the purchase order's logistics id and company, since the
                        // data holds them only at that level.
                        order.InvoiceNo = po.LogisticsId;
                        order.LogisticsCompany = po.LogisticsCompanyName;
                        trade.Orders.Add(order);
                    }
                    // The trade's Num is the sum of all line quantities; for lines of 2 and 3 it
                    // becomes 5. Without sub-orders, Orders stays null and Num stays at its
                    // default.
                    trade.Num = totalNum;
                }
                trades.Add(trade);
            }
            return trades;
        }

        /// <summary>
        /// 把分销规格转换为新格式
        /// </summary>
        /// <param name="skuProperties"></param>
        /// <returns></returns>
        public static string ParseFenxiaoSkuName(string skuProperties)
        {
            // Only text with a full-width colon after its first character is converted. Null,
            // empty, colon-free or colon-first text is returned as it is, which also makes a
            // second call on converted text change nothing.
            if (string.IsNullOrEmpty(skuProperties) || skuProperties.IndexOf("：") <= 0)
            {
                return skuProperties;
            }
            // Full-width commas become ";" and full-width colons become ":", so "A：1，B：2" turns
            // into "A:1;B:2".
            return skuProperties.Replace("，", ";").Replace("：", ":");
        }

        #region 基础函数

        /// <summary>
        /// NULL or DBNull gives 0L, so a stored 0 and a missing value look the same to callers. Any
        /// other value is parsed from its text, and text that is not an integer throws
        /// FormatException.
        /// </summary>
        private static long GetLongValue(object val)
        {
            if (val != DBNull.Value && val !=null)
            {//0亦是
                return long.Parse(val.ToString());
            }
            return 0L;
        }

        /// <summary>
        /// NULL gives false. Other values go through bool.Parse, which accepts only the texts
        /// "True" and "False" in any case, and throws FormatException for anything else.
        /// </summary>
        private static bool GetBooleanValue(object val)
        {
            if (val != DBNull.Value && val != null )
            {
                return bool.Parse(val.ToString());
            }
            return false;
        }

        /// <summary>
        /// NULL or DBNull becomes null; any other value is returned as its ToString text.
        /// </summary>
        private static string GetStringValue(object val)
        {
            if (val != DBNull.Value && val != null)
            {
                return val.ToString();
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Returns true when at least one TbOrder row with the oid was removed and false when none
        /// matched; promotions and the parent trade are not touched.
        /// </summary>
        public static bool DeleteOrder(long oid)
        {
            lock (SqliteHelper.locker)
            {
                int count = SqliteHelper.ExecuteNonQuery("DELETE FROM TbOrder WHERE oid=?", new object[] { oid });
                if (count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the flag and optionally the memo of one trade, and returns true when a row with
        /// the tid exists to be updated.
        /// </summary>
        public static bool SaveMemo(long tid, long sellerFlag, string sellerMemo)
        {
            lock (SqliteHelper.locker)
            {
                int count = 0;
                // A null memo updates only seller_flag, which keeps the stored memo; an empty
                // string, by contrast, replaces it.
                if (sellerMemo == null)
                {
                    count = SqliteHelper.ExecuteNonQuery("UPDATE TbTrade SET seller_flag=? WHERE tid=?", new object[] { sellerFlag, tid });
                }
                else
                {
                    count = SqliteHelper.ExecuteNonQuery("UPDATE TbTrade SET seller_flag=?,seller_memo=? WHERE tid=?", new object[] { sellerFlag, sellerMemo, tid });
                }
                if (count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Overwrites the status of one trade and reports whether a row was updated. The next
        /// SaveTrades refresh for this tid replaces it again with the incoming status.
        /// </summary>
        public static bool SaveStatus(long tid, string status)
        {
            lock (SqliteHelper.locker)
            {
                int count = SqliteHelper.ExecuteNonQuery("UPDATE TbTrade SET status=? WHERE tid=?", new object[] { status, tid });
                if (count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Takes no lock and returns null when the tid is not stored; otherwise the status column
        /// as text.
        /// </summary>
        public static string GetTradeStatus(long tradeId)
        {
            object value = SqliteHelper.ExecuteScalar("SELECT status FROM TBTrade WHERE tid=? limit 1", new object[] { tradeId });
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Overwrites all nine receiver fields and oaid of one trade, and returns true when the tid
        /// matched. Unlike the PD/HS rule in SaveTrades, no value is checked for masking here.
        /// </summary>
        public static bool SaveAddress(long tid, string receiverName, string receiverPhone, string receiverMobile, string receiverState, string receiverCity, string receiverDistrict, string receiverTown, string receiverAddress, string receiverZip, string oaid)
        {
            lock (SqliteHelper.locker)
            {
                int count = SqliteHelper.ExecuteNonQuery("UPDATE TbTrade SET receiver_name=?,receiver_phone=?,receiver_mobile=?,receiver_state=?,receiver_city=?,receiver_district=?,receiver_town=?,receiver_address=?,receiver_zip=?,oaid=? WHERE tid=?", new object[] { receiverName, receiverPhone, receiverMobile, receiverState, receiverCity, receiverDistrict, receiverTown, receiverAddress, receiverZip,oaid, tid });
                if (count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the same nine receiver fields as SaveAddress but sets buyer_nick instead of oaid,
        /// leaving the stored oaid as it is.
        /// </summary>
        public static bool SaveWXAddress(long tid, string receiverName, string receiverPhone, string receiverMobile, string receiverState, string receiverCity, string receiverDistrict, string receiverTown, string receiverAddress, string receiverZip, string buyerNick)
        {
            lock (SqliteHelper.locker)
            {
                int count = SqliteHelper.ExecuteNonQuery("UPDATE TbTrade SET receiver_name=?,receiver_phone=?,receiver_mobile=?,receiver_state=?,receiver_city=?,receiver_district=?,receiver_town=?,receiver_address=?,receiver_zip=?,buyer_nick=? WHERE tid=?", new object[] { receiverName, receiverPhone, receiverMobile, receiverState, receiverCity, receiverDistrict, receiverTown, receiverAddress, receiverZip,buyerNick, tid });
                if (count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Stores each tid's number in available_confirm_fee, all in one transaction. Tids with no
        /// stored trade update nothing and raise no error, and any exception is logged with nothing
        /// committed.
        /// </summary>
        public static void SaveTradeWeight(Dictionary<long, double> tradeWeightMap)
        {
            string sqlUpdateTrade = "UPDATE TbTrade SET available_confirm_fee=? WHERE tid=?";
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    try
                    {
                        connection.Open();

                        SQLiteCommand command = new SQLiteCommand();
                        command.CommandType = CommandType.Text;
                        command.CommandText = sqlUpdateTrade;
                        command.Connection = connection;
                        command.Transaction = connection.BeginTransaction();

                        // The command text stays fixed, so each pass only rebinds the value and
                        // then the tid, in that order.
                        foreach (long tid in tradeWeightMap.Keys)
                        {
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue(string.Empty, tradeWeightMap[tid]);
                            command.Parameters.AddWithValue(string.Empty, tid);
                            command.ExecuteNonQuery();
                        }
                        // Commit is only reached when every update succeeded; the finally block
                        // closes the connection either way.
                        command.Transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        Utility.WriteLine(e.ToString());
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Each entry's value array must hold the flag at index 0 and the memo at index 1, and both
        /// are written to the trade with that tid. An array shorter than two throws, which is
        /// logged, and the whole transaction is then left uncommitted.
        /// </summary>
        public static void SaveMemos(Dictionary<long, object[]> remarkList)
        {
            string sqlUpdateTrade = "UPDATE TbTrade SET seller_flag=?,seller_memo=? WHERE tid=?";
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    try
                    {
                        connection.Open();

                        SQLiteCommand command = new SQLiteCommand();
                        command.CommandType = CommandType.Text;
                        command.CommandText = sqlUpdateTrade;
                        command.Connection = connection;
                        command.Transaction = connection.BeginTransaction();

                        foreach (long tid in remarkList.Keys)
                        {
                            command.Parameters.Clear();
                            object[] flagMemo = remarkList[tid];
                            command.Parameters.AddWithValue(string.Empty, flagMemo[0]);
                            command.Parameters.AddWithValue(string.Empty, flagMemo[1]);
                            command.Parameters.AddWithValue(string.Empty, tid);
                            command.ExecuteNonQuery();

                            // Every update is logged with its tid, flag and memo, whether or not a
                            // row matched.
                            Utility.WriteLine("modify " + tid + " flagAndMemo=" + flagMemo[0] + "," + flagMemo[1]);
                        }
                        command.Transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        Utility.WriteLine(e.ToString());
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Applies a list of flag and memo records to stored trades in one transaction, returns the
        /// number of trades updated, and puts the tids with no stored row into missTids. The
        /// record's UpdateTime also replaces modified, which is the column GetLastModified sorts
        /// on.
        /// </summary>
        public static int SaveMemosForDY(Jayrock.Json.JsonArray memoList, out List<long> missTids)
        {
            int saveCount = 0;
            missTids = new List<long>();
            string sqlUpdateTrade = "UPDATE TbTrade SET seller_flag=?,seller_memo=?,modified=? WHERE tid=?";
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    try
                    {
                        connection.Open();

                        SQLiteCommand command = new SQLiteCommand();
                        command.CommandType = CommandType.Text;
                        command.CommandText = sqlUpdateTrade;
                        command.Connection = connection;
                        command.Transaction = connection.BeginTransaction();

                        for (int i = 0; i < memoList.Count; i++)
                        {
                            Jayrock.Json.JsonObject remark = memoList.GetObject(i);
                            // Each record is expected to hold OrderId, Star, Remark and
                            // UpdateTime; a missing or non-numeric OrderId or Star throws, which
                            // is logged, and the transaction is left uncommitted.
                            long tid = long.Parse(remark["OrderId"].ToString());
                            // The record's Star value is turned into the local flag by
                            // DouYinUtil.GetFlag before it is compared or stored.
                            int flag = DouYinUtil.GetFlag(int.Parse(remark["Star"].ToString()));
                            string memo = (string)remark["Remark"];
                            // A record with flag 5 whose memo starts with "[U:" and ends with "]"
                            // is skipped entirely, so it neither counts as saved nor lands in
                            // missTids.
                            if (flag == 5 && memo.StartsWith("[U:") && memo.EndsWith("]")) //抖店的优质客户标记为U的商品备注不覆盖
                            {
                                continue;
                            }
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue(string.Empty, flag);
                            command.Parameters.AddWithValue(string.Empty, memo);
                            command.Parameters.AddWithValue(string.Empty, (string)remark["UpdateTime"]);
                            command.Parameters.AddWithValue(string.Empty, tid);
                            // ExecuteNonQuery returns the number of rows changed, so zero means no
                            // trade with this tid is stored.
                            int success = command.ExecuteNonQuery();
                            if (success > 0)
                            {
                                saveCount++;
                            }
                            else
                            {
                                missTids.Add(tid);
                            }
                            Utility.WriteLine("modify " + tid + " flagAndMemo=" + flag + "," + remark["Remark"] + " success=" + success);
                        }
                        // The counts and missTids are filled while the loop runs; they are
                        // returned even when a later record throws and Commit is never reached.
                        command.Transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        Utility.WriteLine(e.ToString());
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            return saveCount;
        }

        /// <summary>
        /// Returns the company code from the first tag whose type is "-4", "PARTNER_SELECT" or
        /// "FAST"; for example "companyCode=ABC;" gives "ABC". Null is returned when no such tag
        /// carries a code.
        /// </summary>
        public static string EncodeServiceTags(List<LogisticsTag> serviceTags)
        {
            if (serviceTags != null)
            {
                foreach (LogisticsTag tag in serviceTags)
                {
                    if (tag.LogisticServiceTagList != null)
                    {
                        foreach (LogisticServiceTag serviceTag in tag.LogisticServiceTagList)
                        {
                            //{"logisticType":-4,"serviceTag":"companyCode=STO;","title":"指定快递发货","info":""}
                            //"{"logisticServiceTagList":[{"logisticType":"PARTNER_SELECT","serviceTag":"companyCode=BESTQJT;","title":"指定快递发货","info":""}
                            if ("-4".Equals(serviceTag.ServiceType) || "PARTNER_SELECT".Equals(serviceTag.ServiceType) || "FAST".Equals(serviceTag.ServiceType))
                            {
                                // \w+ stops at the first non-word character, so the ";" that ends
                                // the tag text is never part of the code.
                                Regex regex = new Regex(@"companyCode=(\w+)");
                                Match match = regex.Match(serviceTag.ServiceTag);
                                if (match.Success)
                                {
                                    // The first match wins, and any later qualifying tags are
                                    // never looked at.
                                    return match.Groups[1].Value;
                                }
                                // When a qualifying tag has no code, the scan of that tag list
                                // stops, but the outer loop still goes on to the next
                                // LogisticsTag.
                                break;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reverses EncodeServiceTags. A stored code becomes one LogisticsTag holding one service
        /// tag of type "-4" with the text "companyCode=CODE;", so encoding the result again gives
        /// back the same code. Null or empty input gives null.
        /// </summary>
        public static List<LogisticsTag> DecodeServiceTags(string serviceTags)
        {
            List<LogisticsTag> tags = null;
            if (!string.IsNullOrEmpty(serviceTags))
            {
                tags = new List<LogisticsTag>();
                LogisticsTag tag = new LogisticsTag();
                tags.Add(tag);
                tag.LogisticServiceTagList = new List<LogisticServiceTag>();
                LogisticServiceTag serviceTag = new LogisticServiceTag();
                tag.LogisticServiceTagList.Add(serviceTag);
                // Type "-4" is one of the three types EncodeServiceTags accepts, which keeps the
                // encode and decode round trip working.
                serviceTag.ServiceType = "-4";
                serviceTag.ServiceTag = string.Format("companyCode={0};", serviceTags);
            }
            return tags;
        }
    }
}
