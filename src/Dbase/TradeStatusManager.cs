/*
 * Keeps a local SQLite record of trade handling state: one TopTrade row per trade with flags for
 * express slip printed, receipt printed, goods sent and goods picked, plus a TopTradeLastTime row
 * per nick holding sync timestamps. Local edits stamp LastUpdate with AppCache.SystemTime and set
 * Changed=1. GetChangedList returns those rows, and SetChangedHadUploaded clears the flag up to a
 * given time. Incoming status lists are merged by comparing their LastUpdate with the stored one.
 * The batch methods read existing rows on one open connection, queue SQL text and argument arrays
 * in two parallel lists, and run them through SqliteHelper.ExecuteNonQueryBatch while holding
 * locker and then SqliteHelper.locker. SetTopTradeStatusLastUpdated only updates an existing row,
 * so GetTopTradeStatusLastUpdated, which inserts a missing one, must run first for a new nick.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using TradeId = System.Int64;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.Dbase
{
    /// <summary>
    /// Every member is static, so all state here is process-wide: the two lock objects and the
    /// pending-status list are shared by every caller.
    /// </summary>
    public class TradeStatusManager
    {
        /// <summary>
        /// Held by CreateTrade and the three list-merging methods, so their check-then-insert
        /// sequences for the same TradeId do not interleave with each other.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Shared list of pending trade status strings. Within this class it is only reached
        /// through WaitSubmitTradeStatusList.
        /// </summary>
        private static List<string> waitSubmitTradeStatusList = new List<string>();

        /// <summary>
        /// Guards only the read of the waitSubmitTradeStatusList reference in the property getter.
        /// </summary>
        private static object waitSubmitTradeStatusLocker = new object();

        public static List<string> WaitSubmitTradeStatusList
        {
            // Returns the shared list instance itself, not a copy. Callers therefore see and
            // change the same list, and the lock is released before they use it.
            get
            {
                List<string> list;
                lock (TradeStatusManager.waitSubmitTradeStatusLocker)
                {
                    list = TradeStatusManager.waitSubmitTradeStatusList;
                }
                return list;
            }
        }

        /// <summary>
        /// Turns free-form id text into a bare comma-separated list of longs for an SQL IN clause.
        /// For example, "('12', 34) x" becomes "12,34". Null input or input with no numeric parts
        /// gives an empty string, so the caller's clause becomes "IN ()".
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder sb = new StringBuilder();
            if (ids == null) return string.Empty;
            // Commas, parentheses, spaces and single quotes all act as separators, so quoted or
            // bracketed id lists are accepted as well as plain ones.
            foreach (string part in ids.Split(new char[] { ',', '(', ')', ' ', '\'' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long id;
                // Any part that is not a valid long, including values beyond the long range, is
                // dropped silently rather than failing the whole list.
                if (!long.TryParse(part, out id)) continue;
                if (sb.Length > 0) sb.Append(",");
                sb.Append(id);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the RecordId of a row for the trade, or 0 when tradeId is not positive or no row
        /// exists. CreateTrade uses it to report the id of the row it just inserted.
        /// </summary>
        public static int FindTrade(long tradeId)
        {
            if (tradeId <= 0)
            {
                return 0;
            }
            // There is no ORDER BY, so if several rows share the TradeId, SQLite chooses which
            // RecordId comes back.
            object result = SqliteHelper.ExecuteScalar("SELECT RecordId FROM TopTrade WHERE TradeId=?", tradeId);
            if (result == null)
            {
                return 0;
            }
            else
            {
                // Parses the scalar through its text form, so a RecordId larger than int.MaxValue
                // would throw here.
                return int.Parse(result.ToString());
            }
        }

        /// <summary>
        /// Reads the stored LastUpdate on a connection the caller has already opened. It takes no
        /// lock itself, so callers hold SqliteHelper.locker around it. A missing row gives 0, and
        /// so does a row whose LastUpdate is 0; the batch methods treat both cases as "not
        /// present".
        /// </summary>
        public static long FindTradeLastUpdate(SQLiteConnection connection, long tradeId)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            SqliteHelper.PrepareCommand(cmd, connection, "SELECT LastUpdate FROM TopTrade WHERE TradeId=?", tradeId);
            object LastUpdate = cmd.ExecuteScalar();
            if (LastUpdate == null) return 0;
            return long.Parse(LastUpdate.ToString());
        }

        /// <summary>
        /// 取得指定交易状态
        /// </summary>
        public static TopTradeLocal GetTrade(long tradeId)
        {
            // Descending RecordId with LIMIT 1 picks the most recently inserted row when a TradeId
            // has more than one.
            string sql = "SELECT * FROM TopTrade WHERE TradeId=? ORDER BY RecordId DESC LIMIT 1";
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    SqliteHelper.PrepareCommand(cmd, connection, sql,
                        tradeId);
                    // CloseConnection makes reader.Close also close the connection. The explicit
                    // Close and the using block then run on an already closed connection.
                    SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    // When no row matches, the caller still gets an object whose TradeId is set
                    // and whose other fields keep TopTradeLocal's defaults, never null.
                    TopTradeLocal tradeStatus = new TopTradeLocal();
                    tradeStatus.TradeId = tradeId;
                    if (reader.Read())
                    {
                        tradeStatus = TopTradeLocal.PopulateTopTradeFromIDataReader(reader);
                    }
                    reader.Close();
                    connection.Close();
                    return tradeStatus;
                } // end of using
            } // end of lock
        }


        /// <summary>
        /// Inserts a bare row for a trade and returns its RecordId, or 0 when tradeId is not
        /// positive or nothing was inserted. It does not check for an existing row, so calling it
        /// twice adds two rows.
        /// </summary>
        public static int CreateTrade(string sellerNick, long tradeId, string buyerNick,
            string createTime, string modifyTime)
        {
            if (tradeId <= 0) return 0;
            lock (TradeStatusManager.locker)
            {
                // Null time strings fall back to the current system time. Non-null strings go
                // through Utility.ParseDateTime.
                DateTime create = AppCache.SystemTime, modify = AppCache.SystemTime;

                if (createTime != null)
                {

                    create = Utility.ParseDateTime(createTime);
                }
                if (modifyTime != null)
                {
                    modify = Utility.ParseDateTime(modifyTime);
                }

                // All four status flags, LastUpdate and Changed are written as literal 0. The new
                // row therefore is not reported by GetChangedList until a setter stamps it.
                int result = SqliteHelper.ExecuteNonQuery(
                    "INSERT INTO TopTrade(" +
                    "SellerNick, TradeId, BuyerNick, CreateTime, ModifyTime, " +
                    "IsExpress, IsReceipt, IsSendWare, IsTakeOut, LastUpdate,"+
                    " Changed"+
                    ") VALUES(?,?,?,?,?,0,0,0,0,0,0)",
                    sellerNick, tradeId, buyerNick,
                    SqliteHelper.ParseTimeStamp(create),
                    SqliteHelper.ParseTimeStamp(modify),
                    SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
                if (result > 0)
                {
                    // The lookup runs while locker is still held, so another CreateTrade cannot
                    // insert a row for the same trade in between.
                    return FindTrade(tradeId);
                }
                return 0;
            }
        }

        /// <summary>
        /// 创建并使用待上传的交易状态
        /// </summary>
        public static int CreateOrUpdate(List<TopTradeStatus> topTradeStatusList)
        {
            if (topTradeStatusList.Count > 0)
            {
                // The log line takes SellerNick from the first item only and assumes the whole
                // list belongs to that seller.
                Utility.WriteLine(topTradeStatusList[0].SellerNick + " save TopTradeStatus:" + topTradeStatusList.Count);

                if (Settings.Default.Debug)
                {
                    foreach (TopTradeStatus tts in topTradeStatusList)
                    {
                        Utility.WriteLine(tts.TradeId + "\t" + tts.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                }
            }
            // Takes locker first and SqliteHelper.locker second, the same order SaveExpressCompany
            // and SaveTakedOutStatus use.
            lock (TradeStatusManager.locker)
            {
                List<string> listSql = new List<string>();
                List<object[]> listSqlArgs = new List<object[]>();
                lock (SqliteHelper.locker)
                {
                    using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                    {
                        // One opened connection serves every per-trade lookup and the final batch,
                        // so all reads and writes happen under the same locks.
                        connection.Open();
                        foreach (TopTradeStatus topTradeStatus in topTradeStatusList)
                        {
                            long lastUpload = TradeStatusManager.FindTradeLastUpdate(connection, topTradeStatus.TradeId);
                            // Unknown trades are inserted with Changed=0. Data that arrives this
                            // way is stored as already in sync and is not queued for upload.
                            if (lastUpload <= 0)
                            {
                                listSql.Add(
                                    "INSERT INTO TopTrade" +
                                    "(SellerNick,TradeId,BuyerNick,CreateTime,ModifyTime," +
                                    "IsExpress,ExpressTime,IsReceipt,ReceiptTime,IsSendWare,ExpressCompany,ExpressCode,SendWareTime,IsTakeOut,StockFormId,TakeOutTime,LastUpdate,Changed)" +
                                    " VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,0)");
                                listSqlArgs.Add(new object[] {
                                        topTradeStatus.SellerNick, topTradeStatus.TradeId, topTradeStatus.BuyerNick,
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.CreateTime), 
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.ModifyTime),
                                        topTradeStatus.IsExpress, SqliteHelper.ParseTimeStamp(topTradeStatus.ExpressTime), 
                                        topTradeStatus.IsReceipt, SqliteHelper.ParseTimeStamp(topTradeStatus.ReceiptTime), 
                                        topTradeStatus.IsSendWare, topTradeStatus.ExpressCompany, topTradeStatus.ExpressCode, 
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.SendWareTime),
                                        topTradeStatus.IsTakeOut, topTradeStatus.StockFormId, 
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.TakeOutTime),
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.LastUpdate)
                                });
                            }
                            else
                            {
                                long lastUpdate = SqliteHelper.ParseTimeStamp(topTradeStatus.LastUpdate);
                                // Compares the stored time with the incoming time. For example,
                                // stored 1000 and incoming 1200 means the incoming data is newer,
                                // so the row is overwritten. Stored 1200 and incoming 1000 means
                                // the local row is newer, so it goes to the else branch.
                                if (lastUpload <= lastUpdate)
                                {
                                    // Equal timestamps mean the row already holds this state, so
                                    // nothing is queued for that trade.
                                    if (lastUpload != lastUpdate)
                                    {
                                        // SellerNick, CreateTime and ModifyTime are left as
                                        // stored. Changed is reset to 0 because the row now
                                        // matches the incoming data.
                                        listSql.Add("UPDATE TopTrade SET" +
                                            " BuyerNick=?,IsExpress=?,ExpressTime=?,IsReceipt=?,ReceiptTime=?," +
                                            "IsSendWare=?,ExpressCompany=?,ExpressCode=?,SendWareTime=?,IsTakeOut=?,StockFormId=?,TakeOutTime=?,LastUpdate=?,Changed=0 WHERE TradeId=?");
                                        listSqlArgs.Add(new object[] {
                                            topTradeStatus.BuyerNick, topTradeStatus.IsExpress, 
                                            SqliteHelper.ParseTimeStamp(topTradeStatus.ExpressTime), 
                                            topTradeStatus.IsReceipt, 
                                            SqliteHelper.ParseTimeStamp(topTradeStatus.ReceiptTime),
                                            topTradeStatus.IsSendWare, 
                                            topTradeStatus.ExpressCompany, topTradeStatus.ExpressCode, 
                                            SqliteHelper.ParseTimeStamp(topTradeStatus.SendWareTime),
                                            topTradeStatus.IsTakeOut, topTradeStatus.StockFormId, 
                                            SqliteHelper.ParseTimeStamp(topTradeStatus.TakeOutTime),
                                            lastUpdate,
                                            topTradeStatus.TradeId
                                        });
                                    }
                                }
                                else
                                {
                                    // The local row is newer than the incoming one, so its data is
                                    // kept and it is only flagged for upload.
                                    listSql.Add("UPDATE TopTrade SET Changed=1 WHERE TradeId=?");
                                    listSqlArgs.Add(new object[] { topTradeStatus.TradeId });
                                }
                            }
                        }
                        // An empty queue skips the batch call and returns 0.
                        if (listSql.Count > 0)
                            return SqliteHelper.ExecuteNonQueryBatch(connection, listSql, listSqlArgs);
                        return 0;
                    }//end of using connection
                }//end of lock(SqliteHelper.locker)
            }
        }

        /// <summary>
        /// Loads every row whose TradeId is in the list. Ids that have no row are simply missing
        /// from the result, and several rows for one id all appear. The SQL has no ORDER BY, so the
        /// result order is not fixed.
        /// </summary>
        public static List<TopTradeLocal> GetTrades(List<TradeId> tradeIds)
        {
            StringBuilder sb = new StringBuilder();
            foreach (TradeId tradeId in tradeIds)
            {
                if (sb.Length > 0) sb.Append(",");
                sb.Append(tradeId);
            }
            // The ids are longs, so they can be written straight into the IN list without quoting.
            string sql = "SELECT * FROM TopTrade WHERE TradeId in (" + sb + ")";
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    // The query has no placeholders, so no arguments are passed.
                    SqliteHelper.PrepareCommand(cmd, connection, sql, null);
                    SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    List<TopTradeLocal> list = new List<TopTradeLocal>();
                    while (reader.Read())
                    {
                        list.Add(TopTradeLocal.PopulateTopTradeFromIDataReader(reader));
                    }
                    reader.Close();
                    connection.Close();
                    return list;
                }
            } // end of lock
        }

        #region 设置交易单打印发货单状态

        /// <summary>
        /// 设置交易单状态为已打印快递单
        /// </summary>        
        /// <param name="yes">是否打印</param>
        public static bool SetPrintedExpress(long tradeId, bool yes)
        {
            if (tradeId <= 0)
            {
                return false;
            }

            // A false yes returns false without touching the database. As a result the update
            // below only ever writes IsExpress=1; clearing the flag is done by
            // SetUnPrintedExpress.
            if (!yes) return false;

            // Changed=1 together with a fresh LastUpdate is what makes the row show up in
            // GetChangedList.
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsExpress=?, ExpressTime=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                yes ? 1 : 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-trade form of SetPrintedExpress. Every matched row gets the same time stamps. It
        /// returns true if at least one row changed. Unlike the single-id form, it does not check
        /// whether the ids are positive.
        /// </summary>
        public static bool SetPrintedExpress(string tradeIds, bool yes)
        {
            if (!yes) return false;
            // The id text is reduced by ToIdList before being placed in the IN clause.
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsExpress=?, ExpressTime=?, LastUpdate=?,Changed=1 WHERE TradeId IN (" + ToIdList(tradeIds) + ")",
                yes ? 1 : 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears IsExpress. ExpressTime is set to the current time rather than reset, so it
        /// records when the flag was removed. The row is flagged for upload.
        /// </summary>
        public static bool SetUnPrintedExpress(long tradeId)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsExpress=?, ExpressTime=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-trade form of SetUnPrintedExpress, with ids reduced through ToIdList.
        /// </summary>
        public static bool SetUnPrintedExpress(string tradeIds)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsExpress=?, ExpressTime=?, LastUpdate=?,Changed=1 WHERE TradeId IN (" + ToIdList(tradeIds) + ")",
                0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置是否已打印发货单
        /// </summary>
        /// <param name="yes">是否</param>
        public static bool SetPrintedReceipt(long tradeId, bool yes)
        {
            if (!yes) return false;
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsReceipt=?, ReceiptTime=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                yes ? 1 : 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-trade form of SetPrintedReceipt. A false yes returns false before any id parsing.
        /// </summary>
        public static bool SetPrintedReceipt(string tradeIds, bool yes)
        {
            if (!yes) return false;
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsReceipt=?, ReceiptTime=?, LastUpdate=?,Changed=1 WHERE TradeId IN (" + ToIdList(tradeIds) + ")",
                yes ? 1 : 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears IsReceipt and stamps ReceiptTime and LastUpdate with now, so the change is picked
        /// up for upload.
        /// </summary>
        public static bool SetUnPrintedReceipt(long tradeId)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsReceipt=?, ReceiptTime=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-trade form of SetUnPrintedReceipt.
        /// </summary>
        public static bool SetUnPrintedReceipt(string tradeIds)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsReceipt=?, ReceiptTime=?, LastUpdate=?,Changed=1 WHERE TradeId IN (" + ToIdList(tradeIds) + ")",
                0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置是否已发货
        /// </summary>
        /// <param name="yes">是否</param>
        public static bool SetSendedWare(long tradeId, bool yes)
        {
            if (!yes) return false;
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsSendWare=?, SendWareTime=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                yes ? 1 : 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        } 
        #endregion

        /// <summary>
        /// Stores whichever of company code and tracking code is non-empty, and leaves the other
        /// column unchanged. If both are null or empty, nothing is written and the method returns
        /// false.
        /// </summary>
        public static bool SaveExpressInfo(long tradeId, string companyCode, string expressCode)
        {
            if (tradeId <= 0)
            {
                return false;
            }
            Utility.WriteLine("SaveExpressInfo(tradeId={0}, companyCode={1}, expressCode={2})",
                tradeId, companyCode, expressCode);
            int rows = 0;
            // The branches are tried in order: both values, then company only, then tracking code
            // only. For example, companyCode "" with expressCode "X1" takes the third branch and
            // updates only ExpressCode.
            if (!string.IsNullOrEmpty(companyCode) && !string.IsNullOrEmpty(expressCode))
            {
                rows = SqliteHelper.ExecuteNonQuery(
                    "UPDATE TopTrade SET ExpressCompany=?, ExpressCode=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                    companyCode, expressCode, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), tradeId);
            }
            else if (!string.IsNullOrEmpty(companyCode))
            {
                rows = SqliteHelper.ExecuteNonQuery(
                    "UPDATE TopTrade SET ExpressCompany=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                    companyCode, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), tradeId);
            }
            else if (!string.IsNullOrEmpty(expressCode))
            {
                rows = SqliteHelper.ExecuteNonQuery(
                    "UPDATE TopTrade SET ExpressCode=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                    expressCode, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), tradeId);
            }
            if (rows > 0) return true;
            return false;
        }

        /// <summary>
        /// Updates only ExpressCompany for one trade. An empty code returns false without a write.
        /// The log line reuses the SaveExpressInfo label.
        /// </summary>
        public static bool SaveExpressCompany(long tradeId, string companyCode)
        {
            if (string.IsNullOrEmpty(companyCode)) return false;
            Utility.WriteLine("SaveExpressInfo(tradeId={0}, companyCode={1})",
                tradeId, companyCode);
            int rows = 0;
            rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET ExpressCompany=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                companyCode, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), tradeId);
            if (rows > 0) return true;
            return false;
        }

        /// <summary>
        /// 使用待上传的交易状态
        /// </summary>
        public static int SaveExpressCompany(List<TopTradeLocal> topTradeStatusList)
        {
            lock (TradeStatusManager.locker)
            {
                List<string> listSql = new List<string>();
                List<object[]> listSqlArgs = new List<object[]>();
                lock (SqliteHelper.locker)
                {
                    using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                    {
                        connection.Open();
                        foreach (TopTradeLocal topTrade in topTradeStatusList)
                        {
                            // As in CreateOrUpdate, a stored LastUpdate of 0 counts as absent and
                            // leads to an INSERT.
                            long lastUpload = TradeStatusManager.FindTradeLastUpdate(connection, topTrade.TradeId);
                            if (lastUpload <= 0)
                            {
                                listSql.Add(
                                    "INSERT INTO TopTrade" +
                                    "(SellerNick,TradeId,BuyerNick,CreateTime,ModifyTime," +
                                    "IsExpress,ExpressTime,IsReceipt,ReceiptTime,IsSendWare,ExpressCompany,ExpressCode,SendWareTime,IsTakeOut,StockFormId,TakeOutTime,LastUpdate,Changed)" +
                                    " VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,1)");
                                listSqlArgs.Add(new object[] {
                                        topTrade.SellerNick, 
                                        topTrade.TradeId, topTrade.BuyerNick,
                                        SqliteHelper.ParseTimeStamp(topTrade.CreateTime), 
                                        SqliteHelper.ParseTimeStamp(topTrade.ModifyTime),
                                        topTrade.IsExpress, SqliteHelper.ParseTimeStamp(topTrade.ExpressTime), 
                                        topTrade.IsReceipt, SqliteHelper.ParseTimeStamp(topTrade.ReceiptTime), 
                                        topTrade.IsSendWare, 
                                        topTrade.ExpressCompany, 
                                        topTrade.ExpressCode, 
                                        SqliteHelper.ParseTimeStamp(topTrade.SendWareTime),
                                        topTrade.IsTakeOut, topTrade.StockFormId, 
                                        SqliteHelper.ParseTimeStamp(topTrade.TakeOutTime),
                                        SqliteHelper.ParseTimeStamp(topTrade.LastUpdate)
                                });
                                Utility.WriteLine("add " + topTrade.TradeId + " ExpressCompany=" + topTrade.ExpressCompany);
                            }
                            else
                            {
                                // LastUpdate comes from the item, not the system clock, so the row
                                // keeps the caller's timestamp while still being flagged for
                                // upload.
                                listSql.Add("UPDATE TopTrade SET" +
                                    " ExpressCompany=?,LastUpdate=?,Changed=1 WHERE TradeId=?");
                                listSqlArgs.Add(new object[] {
                                        topTrade.ExpressCompany, 
                                        SqliteHelper.ParseTimeStamp(topTrade.LastUpdate), 
                                        topTrade.TradeId
                                });
                                Utility.WriteLine("modify " + topTrade.TradeId + " ExpressCompany=" + topTrade.ExpressCompany);
                            }
                        }
                        if (listSql.Count > 0)
                            return SqliteHelper.ExecuteNonQueryBatch(connection, listSql, listSqlArgs);
                        return 0;
                    }//end of using connection
                }//end of lock(SqliteHelper.locker)
            }
        }

        /// <summary>
        /// Updates only ExpressCode for one trade. An empty code returns false without a write.
        /// </summary>
        public static bool SaveExpressCode(long tradeId, string expressCode)
        {
            if (string.IsNullOrEmpty(expressCode)) return false;
            Utility.WriteLine("SaveExpressInfo(tradeId={0}, expressCode={1})",
                tradeId, expressCode);
            int rows = 0;
            rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET ExpressCode=?, LastUpdate=?,Changed=1 WHERE TradeId=?",
                expressCode, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), tradeId);
            if (rows > 0) return true;
            return false;
        }

        /// <summary>
        /// 设置是否已拣货
        /// </summary>
        public static bool SetTakedOut(long tradeId, bool yes, int stockformId)
        {
            if (!yes) return false;
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsTakeOut=?,StockFormId=?,TakeOutTime=?,LastUpdate=?,Changed=1 WHERE TradeId=?",
                yes ? 1 : 0, stockformId, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0) return true;
            return false;
        }

        /// <summary>
        /// Multi-trade form of SetTakedOut. All matched rows receive the same stockformId and time
        /// stamps.
        /// </summary>
        public static bool SetTakedOut(string tradeIds, bool yes, int stockformId)
        {
            if (!yes) return false;
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsTakeOut=?,StockFormId=?,TakeOutTime=?,LastUpdate=?,Changed=1 WHERE TradeId IN (" + ToIdList(tradeIds) + ")",
                yes ? 1 : 0, stockformId, SqliteHelper.ParseTimeStamp(AppCache.SystemTime), SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
            if (rows > 0) return true;
            return false;
        }

        /// <summary>
        /// 使用待上传的交易状态
        /// </summary>
        public static int SaveTakedOutStatus(List<TopTradeLocal> topTradeStatusList)
        {
            int rows = 0;
            lock (TradeStatusManager.locker)
            {
                List<string> listSql = new List<string>();
                List<object[]> listSqlArgs = new List<object[]>();
                lock (SqliteHelper.locker)
                {
                    using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                    {
                        connection.Open();
                        foreach (TopTradeLocal topTradeStatus in topTradeStatusList)
                        {
                            long lastUpload = TradeStatusManager.FindTradeLastUpdate(connection, topTradeStatus.TradeId);
                            if (lastUpload <= 0)
                            {
                                // New rows start with only IsTakeOut set. The express, receipt and
                                // send flags are literal zeros, and the row is flagged for upload.
                                listSql.Add("INSERT INTO TopTrade" +
                                    "(SellerNick,TradeId,BuyerNick,CreateTime,ModifyTime, " +
                                    "IsExpress,IsReceipt,IsSendWare,IsTakeOut,StockFormId, " +
                                    "TakeOutTime,LastUpdate,Changed)" +
                                    " VALUES(?,?,?,?,?, " +
                                    "0,0,0,1,?, " +
                                    "?,?,1)");
                                listSqlArgs.Add(new object[] {
                                        topTradeStatus.SellerNick, 
                                        topTradeStatus.TradeId, topTradeStatus.BuyerNick,
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.CreateTime), 
                                        SqliteHelper.ParseTimeStamp(topTradeStatus.ModifyTime),
                                        topTradeStatus.StockFormId, 
                                        SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                                        SqliteHelper.ParseTimeStamp(AppCache.SystemTime)
                                });
                            }
                            else
                            {
                                // For an existing row, only the pick columns and LastUpdate
                                // change; the other status flags keep their stored values.
                                listSql.Add("UPDATE TopTrade SET" +
                                    " IsTakeOut=1,StockFormId=?,TakeOutTime=?,LastUpdate=?,Changed=1 WHERE TradeId=?");
                                listSqlArgs.Add(new object[] {
                                        topTradeStatus.StockFormId, 
                                        SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                                        SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                                        topTradeStatus.TradeId
                                });
                            }
                        }//end foreach
                        // Unlike the other batch methods, the batch is called even when no
                        // statement was queued. Its result is passed back unchanged.
                        rows = SqliteHelper.ExecuteNonQueryBatch(connection, listSql, listSqlArgs);
                        Utility.WriteLine("SaveTakedOutStatus success:" + rows);
                    }//end of using connection
                }//end of lock(SqliteHelper.locker)
            }
            return rows;
        }

        /// <summary>
        /// Clears the pick state: IsTakeOut and StockFormId go to 0. TakeOutTime is stamped with
        /// now rather than reset, and the row is flagged for upload.
        /// </summary>
        public static bool SetUnTakedOut(long tradeId)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsTakeOut=?, StockFormId=?, TakeOutTime=?,LastUpdate=?,Changed=1 WHERE TradeId=?",
                0, 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-trade form of SetUnTakedOut, with ids reduced through ToIdList.
        /// </summary>
        public static bool SetUnTakedOut(string tradeIds)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET IsTakeOut=?, StockFormId=?, TakeOutTime=?,LastUpdate=?,Changed=1 WHERE TradeId IN (" + ToIdList(tradeIds) + ")",
                0, 0, SqliteHelper.ParseTimeStamp(AppCache.SystemTime),
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores a lock flag inside the BuyerNick column as a JSON object. Through ref, the caller
        /// gets back the JSON text that was written. It returns false if no BuyerNick could be
        /// found, or if no row was updated.
        /// </summary>
        public static bool SetLock(long tradeId, ref string buyerNick, bool locked)
        {
            if (buyerNick == null)
            {
                // When the caller passes null, the current value is read from the table. If the
                // trade has no row, buyerNick stays null and the method returns false.
                buyerNick = (string)SqliteHelper.ExecuteScalar(
                    "SELECT BuyerNick FROM TopTrade WHERE TradeId=?", tradeId);
            }
            if (buyerNick == null)
                return false;
            Jayrock.Json.JsonObject jo = new Jayrock.Json.JsonObject();
            // Only text starting with "{" is parsed. Any other value, such as a plain nick "abc",
            // is discarded and becomes an object holding only the lock key, for example
            // {"lock":1}.
            if (buyerNick.StartsWith("{"))
            {
                try
                {
                    jo.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(buyerNick)));

                }
                catch (Exception ex)
                {
                    //无效的化，全部丢弃
                    Utility.WriteLine(ex.ToString());
                }
            }
            // Put overwrites any existing lock key and keeps the other keys read from the parsed
            // object.
            jo.Put("lock", locked ? 1 : 0);
            buyerNick = jo.ToString();
            // Only BuyerNick and Changed are written. LastUpdate is left as it was, unlike the
            // status setters.
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET BuyerNick=?,Changed=1 WHERE TradeId=?",
                buyerNick, tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites LastUpdate with a caller-supplied time and flags the row for upload. It
        /// returns true if the trade had a row.
        /// </summary>
        public static bool SetLastUpdate(long tradeId, DateTime lastUpdate)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET LastUpdate=?,Changed=1 WHERE TradeId=?",
                SqliteHelper.ParseTimeStamp(lastUpdate), tradeId);
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears Changed on every flagged row last updated at or before the given time. Rows
        /// edited after that moment keep Changed=1. For example, with a cut-off of 1000, a row
        /// stamped 1000 is cleared but a row stamped 1001 stays pending.
        /// </summary>
        public static bool SetChangedHadUploaded(DateTime lastUpdate)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET Changed=0 WHERE LastUpdate<=? AND Changed=1", 
                SqliteHelper.ParseTimeStamp(lastUpdate));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the time-only form, but limited to the given RecordIds, which pass through
        /// ToIdList. Empty id text yields "IN ()".
        /// </summary>
        public static bool SetChangedHadUploaded(string recordIds, DateTime lastUpdate)
        {
            int rows = SqliteHelper.ExecuteNonQuery(
                "UPDATE TopTrade SET Changed=0 WHERE RecordId IN (" + ToIdList(recordIds) + 
                ") AND LastUpdate<=?", 
                SqliteHelper.ParseTimeStamp(lastUpdate));
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns all rows awaiting upload, oldest LastUpdate first, converted to TopTradeStatus
        /// through TopTradeLocal.Parse.
        /// </summary>
        public static List<TopTradeStatus> GetChangedList()
        {
            string sql = "SELECT * FROM TopTrade WHERE Changed=1 ORDER BY LastUpdate";
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    List<TopTradeStatus> list = new List<TopTradeStatus>();
                    // A failure while reading is logged and the rows read before it are still
                    // returned. The method therefore never throws for a query error, and it may
                    // return a partial or empty list.
                    try
                    {                        
                        SqliteHelper.PrepareCommand(cmd, connection, sql, null);
                        SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                        while (reader.Read())
                        {
                            list.Add(TopTradeLocal.Parse(TopTradeLocal.PopulateTopTradeFromIDataReader(reader)));
                        }
                        reader.Close();
                    }catch(Exception ext)
                    {
                        Utility.WriteLine(ext.ToString());
                    }
                    connection.Close();                    
                    return list;
                }
            } // end of lock
        }

        /// <summary>
        /// 获取最近的快递单并结合多数确定的快递类型
        /// </summary>
        public static string GetTopExpressCompany(int dayago)
        {
            string sql = "SELECT ExpressCompany,Count(RecordId) Total FROM TopTrade "
                + "WHERE LENGTH(ExpressCompany) > 0 AND LastUpdate>="
                + "? GROUP BY ExpressCompany ORDER BY Total DESC LIMIT 1";
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    // The cut-off is the current system time minus dayago days. For example,
                    // dayago 7 counts only rows whose LastUpdate is no older than one week.
                    SqliteHelper.PrepareCommand(cmd, connection, sql,
                        SqliteHelper.ParseTimeStamp(AppCache.SystemTime.AddDays(-dayago)));
                    SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    string result = null;
                    // LIMIT 1 means the loop runs at most once. It is used only to leave result as
                    // null when there is no row.
                    while (reader.Read())
                    {
                        result = reader.GetString(0);
                    }
                    reader.Close();
                    connection.Close();
                    return result;
                }
            } // end of lock
        }

        /// <summary>
        /// Deletes rows whose LastUpdate is older than dayago days before now and returns the
        /// number of rows deleted. Pending changes are deleted too, since Changed is not checked.
        /// </summary>
        public static int Clear(int dayago)
        {
            return SqliteHelper.ExecuteNonQuery("DELETE FROM TopTrade WHERE LastUpdate<?",
                SqliteHelper.ParseTimeStamp(AppCache.SystemTime.AddDays(-dayago)));
        }

        #region Object trade status last time

        /// <summary>
        /// 获取交易状态上次更新时间
        /// </summary>
        public static DateTime GetTopTradeStatusLastUpdated(string nick)
        {
            DateTime lastTradeCreated = DateTime.MinValue;
            bool exists = false;
            string sql = "SELECT TopTradeStatusLastUpdated FROM TopTradeLastTime WHERE Nick=?";
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    SqliteHelper.PrepareCommand(cmd, connection, sql, nick);
                    SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    if (reader != null)
                    {
                        if (reader.Read())
                        {
                            exists = true;
                            // A stored 0 is treated as "never synced" and leaves the result at
                            // DateTime.MinValue instead of being converted.
                            long timestamp = reader.GetInt64(0);
                            if (timestamp > 0)
                            {
                                lastTradeCreated = SqliteHelper.ParseDateTime(timestamp);
                            }
                        }
                        reader.Close();
                        // The insert runs only after the reader is closed. Its failure is only
                        // logged, and the caller still receives MinValue.
                        if (!exists)
                        {
                            SqliteHelper.PrepareCommand(cmd, connection,
                                "INSERT INTO TopTradeLastTime(Nick,LastTradeCreated,LastTradeModified,TopTradeStatusLastUpdated) VALUES(?,0,0,0)",
                                nick);
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                        }
                    } // end of if
                    connection.Close();
                    return lastTradeCreated;
                }
            } // end of lock
        }

        /// <summary>
        /// Writes LastTradeCreated for an existing nick row only and returns false if the nick has
        /// no row. It is marked obsolete.
        /// </summary>
        [Obsolete]
        public static bool SetLastTradeCreated(string nick, DateTime lastTradeCreated)
        {
            lock (SqliteHelper.locker)
            {
                int rows = SqliteHelper.ExecuteNonQuery("UPDATE TopTradeLastTime SET LastTradeCreated=?"
                    + " WHERE Nick=?",
                    SqliteHelper.ParseTimeStamp(lastTradeCreated), nick);
                if (rows > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Writes LastTradeModified for an existing nick row only and returns false otherwise. It
        /// is marked obsolete.
        /// </summary>
        [Obsolete]
        public static bool SetLastTradeModified(string nick, DateTime lastTradeModified)
        {
            lock (SqliteHelper.locker)
            {
                int rows = SqliteHelper.ExecuteNonQuery("UPDATE TopTradeLastTime SET LastTradeModified=?"
                    + " WHERE Nick=?",
                    SqliteHelper.ParseTimeStamp(lastTradeModified), nick);
                if (rows > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Records the nick's status sync time. It only updates, so it returns false until
        /// GetTopTradeStatusLastUpdated has created the nick's row.
        /// </summary>
        public static bool SetTopTradeStatusLastUpdated(string nick, DateTime topTradeStatusLastUpdated)
        {
            Utility.WriteLine(nick +" set statusModified:" + topTradeStatusLastUpdated.ToString("yyyy-MM-dd HH:mm:ss"));
            lock (SqliteHelper.locker)
            {
                int rows = SqliteHelper.ExecuteNonQuery("UPDATE TopTradeLastTime SET TopTradeStatusLastUpdated=?"
                    + " WHERE Nick=?",
                    SqliteHelper.ParseTimeStamp(topTradeStatusLastUpdated), nick);
                if (rows > 0)
                {
                    return true;
                }
                return false;
            }
        } 

        #endregion
    }
}
