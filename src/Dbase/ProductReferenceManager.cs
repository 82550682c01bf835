/*
 * Stores and looks up product references in the SQLite table ProductReference, where each row
 * links a seller nick, an item id and an optional sku id to a code, a sku code and a sku name.
 * SaveProductReferences writes a batch in one transaction under SqliteHelper.locker; each entry
 * either rewrites every row of an item (SkuId "ALL") or uses FindId to choose between updating the
 * matching row and inserting a new one. FindCodes answers the hot lookup and memoizes answers in a
 * static dictionary guarded by CodesCacheLock. Every write path that changes rows calls
 * ClearCodesCache, which also bumps a version counter so a lookup that overlaps the clear drops
 * its result instead of caching it. The other finders return item ids, whole rows or the newest
 * Modified value, with private helpers turning DBNull into defaults.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Dbase
{
    public class ProductReferenceManager
    {
        /// <summary>
        /// Maps "sellerNick.itemId.skuId" to the two-slot array FindCodes returns. Misses are
        /// cached too, as arrays of two nulls. SaveProductReferences, Delete, DeleteSku and Clear
        /// empty it, and only when they changed at least one row.
        /// </summary>
        private static Dictionary<string, string[]> CodesCache = new Dictionary<string, string[]>();

        /// <summary>
        /// Guards both CodesCache and CodesCacheVersion; it is held only around dictionary work,
        /// never across a database query.
        /// </summary>
        private static readonly object CodesCacheLock = new object();

        /// <summary>
        /// Bumped on every cache clear; FindCodes reads it before querying and caches its result
        /// only if it is unchanged afterwards, e.g. read 3, a save clears the cache (now 4), so the
        /// result is returned but not stored.
        /// </summary>
        private static int CodesCacheVersion = 0;

        /// <summary>
        /// 保存商品引用到数据库，假设批次内部不存在重复记录
        /// </summary>
        public static int SaveProductReferences(List<ProductReference> productReferences)
        {
            // Placeholders are positional and matched in order against the parameters added below,
            // which all use empty names.
            string sqlInsertWholeItem = "INSERT INTO ProductReference(SellerNick,ItemId,Code,SkuId,SkuCode,SkuName,Modified) \r\nValues(?,?,?,?,?,?,?)";
            // Updates one row found by RecordId; SellerNick, ItemId and SkuId stay as they are.
            string sqlUpdateWholeItem = "UPDATE ProductReference SET Code=?,SkuCode=?,SkuName=?,Modified=? WHERE RecordId=?";
            // Sets Code on every row of the item, the item-level row and all its sku rows alike.
            string sqlUpdateAllBelongedSkus = "UPDATE ProductReference SET Code=?,Modified=? WHERE SellerNick=? AND ItemId=?";

            // Counts entries that changed at least one row, not rows: an "ALL" entry touching five
            // rows adds 1.
            int count = 0;
            // Shares SqliteHelper's lock, so the whole batch is serialized with other code that
            // takes it.
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    connection.Open();
                    SQLiteCommand command = new SQLiteCommand();
                    command.CommandType = System.Data.CommandType.Text;
                    command.Connection = connection;
                    // One transaction covers the whole batch; if any statement throws, control
                    // leaves before the commit and no change from this batch is committed.
                    command.Transaction = connection.BeginTransaction();
                    foreach (ProductReference productRef in productReferences)
                    {
                        // "ALL" is a sentinel SkuId compared case-sensitively; any other value,
                        // "all" included, takes the per-sku path.
                        if ("ALL".Equals(productRef.SkuId))
                        {
                            command.CommandText = sqlUpdateAllBelongedSkus;
                            // The single command is reused for every entry, so old parameters must
                            // be dropped before the positional ones are added again.
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue(string.Empty, productRef.Code);
                            command.Parameters.AddWithValue(string.Empty, SqliteHelper.ParseTimeStamp(productRef.Modified));
                            command.Parameters.AddWithValue(string.Empty, productRef.SellerNick);
                            command.Parameters.AddWithValue(string.Empty, productRef.ItemId);
                            command.Parameters.AddWithValue(string.Empty, productRef.Code);
                            int all = command.ExecuteNonQuery();
                            if (all > 0)
                            {
                                count++;
                                Utility.WriteLine("modify ProductReference:" + productRef.ItemId+",code="+productRef.Code+",all skus");
                            }
                        }
                        else
                        {
                            // Runs on the open connection; a null or empty SkuId looks for the
                            // item-level row whose SkuId IS NULL.
                            int id = FindId(connection, productRef.SellerNick, productRef.ItemId, productRef.SkuId);
                            // FindId returns 0 on no match, so this branch inserts.
                            if (id <= 0)
                            {
                                command.CommandText = sqlInsertWholeItem;
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue(string.Empty, productRef.SellerNick);
                                command.Parameters.AddWithValue(string.Empty, productRef.ItemId);
                                command.Parameters.AddWithValue(string.Empty, productRef.Code);
                                command.Parameters.AddWithValue(string.Empty, productRef.SkuId);
                                command.Parameters.AddWithValue(string.Empty, productRef.SkuCode);
                                command.Parameters.AddWithValue(string.Empty, productRef.SkuName);
                                command.Parameters.AddWithValue(string.Empty, SqliteHelper.ParseTimeStamp(productRef.Modified));
                                int row = command.ExecuteNonQuery();
                                if (row > 0)
                                {
                                    Utility.WriteLine("create ProductReference:" + productRef.ItemId + ",code=" + productRef.Code);
                                    count++;
                                }
                            }
                            else
                            {
                                command.CommandText = sqlUpdateWholeItem;
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue(string.Empty, productRef.Code);
                                command.Parameters.AddWithValue(string.Empty, productRef.SkuCode);
                                command.Parameters.AddWithValue(string.Empty, productRef.SkuName);
                                command.Parameters.AddWithValue(string.Empty, SqliteHelper.ParseTimeStamp(productRef.Modified));
                                command.Parameters.AddWithValue(string.Empty, id);
                                int row = command.ExecuteNonQuery();
                                if (row > 0)
                                {
                                    count++;
                                    Utility.WriteLine("modify ProductReference:" + productRef.ItemId + ",code=" + productRef.Code);
                                }
                            }
                        }
                    }
                    // Commit comes before Close, so the batch is persisted only once the loop has
                    // finished.
                    command.Transaction.Commit();
                    connection.Close();
                }
            }

            // The cache is cleared after SqliteHelper.locker is released and only when a row
            // changed; an empty list or a batch matching nothing leaves cached codes in place.
            if (count > 0)
            {
                ClearCodesCache();
            }

            return count;
        }

        /// <summary>
        /// 查询记录编号
        /// </summary>
        /// <returns>找到时返回记录编号，否则返回0</returns>
        private static int FindId(SQLiteConnection connection, string sellerNick, long itemId, string skuId)
        {
            SQLiteCommand command = new SQLiteCommand();
            if (string.IsNullOrEmpty(skuId))
            {
                string sql = "SELECT RecordId FROM ProductReference WHERE SellerNick=? AND ItemId=? AND SkuId IS NULL LIMIT 1";
                SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, itemId });
            }
            else
            {
                string sql = "SELECT RecordId FROM ProductReference WHERE SellerNick=? AND ItemId=? AND SkuId=?";
                SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, itemId, skuId });
            }
            object val = command.ExecuteScalar();
            if (val != null && val != DBNull.Value)
            {
                return int.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Returns [Code, SkuCode], or [Code, SkuName] when the nick starts with "JD:", with both
        /// null when no row matches; the array handed back is the same instance kept in the cache.
        /// </summary>
        public static string[] FindCodes(string sellerNick, long itemId, string skuId)
        {
            // E.g. nick "shop", item 123, sku "456" gives "shop.123.456"; a null and an empty sku
            // both give "shop.123.", and both take the IS NULL query below.
            string cacheKey = sellerNick + "." + itemId + "." + skuId;
            int version;
            lock (CodesCacheLock)
            {
                if (CodesCache != null && CodesCache.ContainsKey(cacheKey))
                {
                    return CodesCache[cacheKey];
                }
                // Captured under the lock so a clear that happens during the query is detected
                // afterwards.
                version = CodesCacheVersion;
            }

            string[] codes = new string[2];
            using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
            {
                // Picks the second column once so the SQL and the reader below agree.
                string skuNameOrCode = sellerNick.StartsWith("JD:") ? "Code,SkuName" : "Code,SkuCode";
                SQLiteCommand command = new SQLiteCommand();
                // Three shapes: no sku means the item-level row; a sku with a positive item id
                // matches exactly; a sku with item id 0 or less matches the sku across all items
                // of the seller, taking the first row.
                if (string.IsNullOrEmpty(skuId))
                {
                    string sql = "SELECT " + skuNameOrCode + " FROM ProductReference WHERE SellerNick=? AND ItemId=? AND SkuId IS NULL LIMIT 1";
                    SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, itemId});
                }
                else if (itemId > 0)
                {
                    string sql = "SELECT " + skuNameOrCode + " FROM ProductReference WHERE SellerNick=? AND ItemId=? AND SkuId=? LIMIT 1";
                    SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, itemId, skuId });
                }
                else
                {
                    string sql = "SELECT " + skuNameOrCode + " FROM ProductReference WHERE SellerNick=? AND SkuId=? LIMIT 1";
                    SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, skuId });
                }
                // CloseConnection ties the connection's lifetime to the reader, which is closed
                // below.
                SQLiteDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                // With no row the array stays two nulls, and that miss is cached like a hit.
                if (reader.Read())
                {
                    if (sellerNick.StartsWith("JD:"))
                    {
                        codes[0] = GetStringValue(reader["Code"]);
                        codes[1] = GetStringValue(reader["SkuName"]);
                    }
                    else
                    {
                        codes[0] = GetStringValue(reader["Code"]);
                        codes[1] = GetStringValue(reader["SkuCode"]);
                    }
                }
                reader.Close();
            }

            lock (CodesCacheLock)
            {
                // Recreated here so the cache works again if the field was ever null.
                if (CodesCache == null)
                {
                    CodesCache = new Dictionary<string, string[]>();
                }
                // A version change means a clear ran during the query, so this possibly stale
                // result is not stored.
                if (version == CodesCacheVersion)
                {
                    CodesCache[cacheKey] = codes;
                }
            }

            return codes;
        }

        /// <summary>
        /// Gives the largest non-negative Modified for the seller, converted by
        /// SqliteHelper.ParseDateTime, or 1970-01-01 when the seller has no such row.
        /// </summary>
        public static DateTime FindLastModified(string sellerNick)
        {
            string sql = "SELECT Modified FROM ProductReference WHERE SellerNick=? AND Modified>=0 ORDER BY Modified DESC LIMIT 1";
            using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
            {
                SQLiteCommand command = new SQLiteCommand();
                SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick });
                object val = command.ExecuteScalar();
                if (val != null && val != DBNull.Value)
                {
                    return SqliteHelper.ParseDateTime(long.Parse(val.ToString()));
                }
                return new DateTime(1970, 1, 1);
            }
        }

        /// <summary>
        /// Returns each item id once for the seller and code, ordered by Modified descending.
        /// </summary>
        public static List<long> FindItemIds(string sellerNick, string code)
        {
            List<long> list = new List<long>();
            string sql = "SELECT DISTINCT ItemId FROM ProductReference WHERE SellerNick=? AND Code=? ORDER BY Modified DESC";
            using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
            {
                SQLiteCommand command = new SQLiteCommand();
                SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, code });
                SQLiteDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    list.Add(reader.GetInt64(0));
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Returns every row with the code, item-level and sku rows alike, in no set order.
        /// </summary>
        public static List<ProductReference> FindSkus(string sellerNick, string code)
        {
            List<ProductReference> list = new List<ProductReference>();
            string sql = "SELECT * FROM ProductReference WHERE SellerNick=? AND Code=?";
            using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
            {
                SQLiteCommand command = new SQLiteCommand();
                SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, code });
                SQLiteDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    list.Add(PopProductReferenceFromReader(reader));
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Only sku rows match, since the item-level row is excluded by SkuId IS NOT NULL.
        /// </summary>
        public static List<ProductReference> FindSkusBySkuCode(string sellerNick, string skuCode)
        {
            List<ProductReference> list = new List<ProductReference>();
            string sql = "SELECT * FROM ProductReference WHERE SellerNick=? AND SkuId IS NOT NULL AND SkuCode=?";
            using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
            {
                SQLiteCommand command = new SQLiteCommand();
                SqliteHelper.PrepareCommand(command, connection, sql, new object[] { sellerNick, skuCode });
                SQLiteDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    list.Add(PopProductReferenceFromReader(reader));
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Removes the item-level row and all sku rows of the item; true only if a row was removed.
        /// </summary>
        public static bool Delete(string nick, long itemId)
        {
            int row = SqliteHelper.ExecuteNonQuery("DELETE FROM ProductReference WHERE SellerNick=? AND ItemId=?", new object[] { nick, itemId });
            if (row > 0)
            {
                ClearCodesCache();
            }
            return row > 0;
        }

        public static bool DeleteSku(string nick, long skuId)
        {
            int row = SqliteHelper.ExecuteNonQuery("DELETE FROM ProductReference WHERE SellerNick=? AND SkuId=?", new object[] { nick, skuId });
            if (row > 0)
            {
                ClearCodesCache();
            }
            return row > 0;
        }

        public static bool Clear(string nick)
        {
            // Rows with Modified 0 or below survive this delete.
            int row = SqliteHelper.ExecuteNonQuery("DELETE FROM ProductReference WHERE SellerNick=? AND Modified>0", new object[] { nick });
            if (row > 0)
            {
                ClearCodesCache();
            }
            return row > 0;
        }

        #region private methods

        /// <summary>
        /// Bumps the version even when the dictionary is null, and empties the existing dictionary
        /// instead of replacing it.
        /// </summary>
        private static void ClearCodesCache()
        {
            lock (CodesCacheLock)
            {
                CodesCacheVersion++;
                if (CodesCache != null)
                {
                    CodesCache.Clear();
                }
            }
        }

        /// <summary>
        /// Maps one row; a NULL column becomes 0 or null, and a NULL Modified is passed to
        /// ParseDateTime as 0.
        /// </summary>
        private static ProductReference PopProductReferenceFromReader(SQLiteDataReader dr)
        {
            return new ProductReference
            {
                RecordId = GetIntValue(dr["RecordId"]),
                SellerNick = GetStringValue(dr["SellerNick"]),
                ItemId = GetLongValue(dr["ItemId"]),
                Code = GetStringValue(dr["Code"]),
                SkuId = GetStringValue(dr["SkuId"]),
                SkuCode = GetStringValue(dr["SkuCode"]),
                SkuName = GetStringValue(dr["SkuName"]),
                Modified = SqliteHelper.ParseDateTime(GetLongValue(dr["Modified"]))
            };
        }

        /// <summary>
        /// Parses the value's text, so a stored value that is not an integer throws
        /// FormatException; DBNull gives 0.
        /// </summary>
        private static long GetLongValue(object val)
        {
            if (val != DBNull.Value)
            {
                return Int64.Parse(val.ToString());
            }
            return 0;
        }

        private static int GetIntValue(object val)
        {
            if (val != DBNull.Value)
            {
                return Int32.Parse(val.ToString());
            }
            return 0;
        }

        private static decimal GetDecimalValue(object val)
        {
            if (val != DBNull.Value)
            {
                return Decimal.Parse(val.ToString());
            }
            return Decimal.Zero;
        }

        /// <summary>
        /// Boolean.Parse accepts only "True" or "False" text in any case, so a stored 1 or 0
        /// throws.
        /// </summary>
        private static bool GetBooleanValue(object val)
        {
            if (val != DBNull.Value)
            {
                return Boolean.Parse(val.ToString());
            }
            return false;
        }

        /// <summary>
        /// DBNull becomes null; any other value is returned as its ToString text.
        /// </summary>
        private static string GetStringValue(object val)
        {
            if (val != DBNull.Value)
            {
                return val.ToString();
            }
            return null;
        }

        #endregion
    }
}
