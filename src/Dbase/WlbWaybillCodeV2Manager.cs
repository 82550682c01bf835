/*
 * Stores, updates and queries waybill-code rows in the local SQLite table WlbWaybillCodeV2, where
 * a row is found by the pair CP plus WaybillCode. SaveWlbWaybillCode inserts or updates a whole
 * batch in one transaction, and the status and weight methods change existing rows. The query
 * methods build a WHERE clause and turn each result row into an entity through
 * PopWlbWaybillCodeFromReader and the Get*Value helpers, which map DBNull to 0 or null. Status 0
 * or 1 counts as active (UpdatePrinted sets 1) and 2 as canceled (UpdateCanceled sets 2). Every
 * method here that opens its own connection holds SqliteHelper.locker while it uses it, while the
 * overloads taking a SQLiteConnection run on the caller's connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Dbase
{
	/// <summary>
	/// Static-only access class with no fields; the only shared state it touches is
	/// SqliteHelper.locker and the database itself.
	/// </summary>
	public class WlbWaybillCodeV2Manager
	{
		#region 保存订单Code

		/// <summary>
		/// Upserts each code and returns how many rows were inserted or updated. Rows are matched
		/// on CP plus WaybillCode. A new row gets Created set to the current system time. An
		/// existing row gets only the columns in modifySql rewritten, so its CP, WaybillCode,
		/// PackageId, Status, Created, Printed, Freight and ApplyId stay as they were. If the list
		/// holds the same code twice, the first entry inserts and the second updates that new row,
		/// and both add to the count. A null list throws at the log line.
		/// </summary>
		public static int SaveWlbWaybillCode(List<WlbWaybillCodeV2> codes)
		{
			#region 判断单号是否存在

			//先判断单号是否已经存在
			Utility.WriteLine("SaveWlbWaybillCode:"+codes.Count);


			// The lock spans lookup, insert/update and commit, so other locked database work
			// cannot interleave with this batch.
			lock (SqliteHelper.locker)
			{
				// Placeholders are positional: 30 columns and 30 question marks. The AddWithValue
				// calls in the insert branch must follow this column order exactly, because every
				// parameter name is empty.
				String sql = "INSERT INTO WlbWaybillCodeV2(CP,WaybillCode,SellerNick,OrderId,PackageId,Branch,ProductType," +
				"ShippingCode,ShippingName,ConsigneeCode,ConsigneeName,ShortAddress,Province,City,Town,Address,Mobile,Name,Status,Created,Printed,Weight,Freight,PackageCenterCode,PackageCenterName,PrintConfig,Volume,SubWaybillCode,ApplyId,Memo) \r\n" +
				"Values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
				// There are 22 SET placeholders followed by RecordId in the WHERE clause, 23 in
				// all. The update branch adds values in this same order, ending with codeId.
				String modifySql = "UPDATE WlbWaybillCodeV2 SET SellerNick=?,OrderId=?,Branch=?,ProductType=?," +
				"ShippingCode=?,ShippingName=?,ConsigneeCode=?,ConsigneeName=?,ShortAddress=?,PackageCenterCode=?,PackageCenterName=?,PrintConfig=?,Weight=?,"+
				"Province=?,City=?,Town=?,Address=?,Mobile=?,Name=?,Volume=?,SubWaybillCode=?,Memo=? WHERE RecordId=?";
				// Counts only statements that affected at least one row.
				int count = 0;

				using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
				{
					connection.Open();
					// One command object is reused for every row. Its text is set and its
					// parameters are cleared on each pass, so a row never inherits the previous
					// row's values.
					SQLiteCommand cmd = new SQLiteCommand();
					cmd.CommandType = CommandType.Text;
					cmd.Connection = connection;
					//开启事物，单个单号的保存成功与否并不会影响大局
					cmd.Transaction = connection.BeginTransaction();
					// Everything runs in the transaction opened above. If any row throws, Commit
					// below is never reached and none of the batch's writes are committed.
					foreach (WlbWaybillCodeV2 code in codes)
					{
						// The lookup uses the same connection, so it sees rows inserted earlier in
						// this loop. A return of 0 means no matching row.
						int codeId = FindCodeId(connection, code.CP, code.WaybillCode);
						if (codeId <= 0)
						{
							#region 保存新单号
							cmd.CommandText = sql;
							cmd.Parameters.Clear();
							cmd.Parameters.AddWithValue(string.Empty, code.CP);
							cmd.Parameters.AddWithValue(string.Empty, code.WaybillCode);
							cmd.Parameters.AddWithValue(string.Empty, code.SellerNick);
							cmd.Parameters.AddWithValue(string.Empty, code.OrderId);
							cmd.Parameters.AddWithValue(string.Empty, code.PackageId);
							cmd.Parameters.AddWithValue(string.Empty, code.Branch);
							cmd.Parameters.AddWithValue(string.Empty, code.ProductType);
							cmd.Parameters.AddWithValue(string.Empty, code.ShippingCode);
							cmd.Parameters.AddWithValue(string.Empty, code.ShippingName);
							cmd.Parameters.AddWithValue(string.Empty, code.ConsigneeCode);
							cmd.Parameters.AddWithValue(string.Empty, code.ConsigneeName);
							cmd.Parameters.AddWithValue(string.Empty, code.ShortAddress);
							cmd.Parameters.AddWithValue(string.Empty, code.Province);
							cmd.Parameters.AddWithValue(string.Empty, code.City);
							cmd.Parameters.AddWithValue(string.Empty, code.Town);
							cmd.Parameters.AddWithValue(string.Empty, code.Address);
							cmd.Parameters.AddWithValue(string.Empty, code.Mobile);
							cmd.Parameters.AddWithValue(string.Empty, code.Name);
							cmd.Parameters.AddWithValue(string.Empty, code.Status);
							// Created takes AppCache.SystemTime at save time, not a time carried
							// by the entity.
							cmd.Parameters.AddWithValue(string.Empty, SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
							// Printed starts at the timestamp of DateTime.MinValue until
							// UpdatePrinted overwrites it.
							cmd.Parameters.AddWithValue(string.Empty, SqliteHelper.ParseTimeStamp(DateTime.MinValue));
							cmd.Parameters.AddWithValue(string.Empty, code.Weight);
							cmd.Parameters.AddWithValue(string.Empty, code.Freight);
							cmd.Parameters.AddWithValue(string.Empty, code.PackageCenterCode);
							cmd.Parameters.AddWithValue(string.Empty, code.PackageCenterName);
							cmd.Parameters.AddWithValue(string.Empty, code.PrintConfig);
							cmd.Parameters.AddWithValue(string.Empty, code.Volume);
							cmd.Parameters.AddWithValue(string.Empty, code.SubWaybillCode);
							cmd.Parameters.AddWithValue(string.Empty, code.ApplyId);
							cmd.Parameters.AddWithValue(string.Empty, code.Memo);
							int inserted = cmd.ExecuteNonQuery();
							if (inserted > 0)
							{
                                Utility.WriteLine("create WlbWaybillCodeV2:" + code.WaybillCode);
								count++;
							}
							#endregion
						}
						else
						{
							#region update sellerNick and orderIds
							// Only the columns in modifySql change on an existing row.
							cmd.CommandText = modifySql;
							cmd.Parameters.Clear();
							cmd.Parameters.AddWithValue(string.Empty, code.SellerNick);
							cmd.Parameters.AddWithValue(string.Empty, code.OrderId);
							cmd.Parameters.AddWithValue(string.Empty, code.Branch);
							cmd.Parameters.AddWithValue(string.Empty, code.ProductType);
							cmd.Parameters.AddWithValue(string.Empty, code.ShippingCode);
							cmd.Parameters.AddWithValue(string.Empty, code.ShippingName);
							cmd.Parameters.AddWithValue(string.Empty, code.ConsigneeCode);
							cmd.Parameters.AddWithValue(string.Empty, code.ConsigneeName);
							cmd.Parameters.AddWithValue(string.Empty, code.ShortAddress);
							cmd.Parameters.AddWithValue(string.Empty, code.PackageCenterCode);
							cmd.Parameters.AddWithValue(string.Empty, code.PackageCenterName);
							cmd.Parameters.AddWithValue(string.Empty, code.PrintConfig);
							cmd.Parameters.AddWithValue(string.Empty, code.Weight);
							cmd.Parameters.AddWithValue(string.Empty, code.Province);
							cmd.Parameters.AddWithValue(string.Empty, code.City);
							cmd.Parameters.AddWithValue(string.Empty, code.Town);
							cmd.Parameters.AddWithValue(string.Empty, code.Address);
							cmd.Parameters.AddWithValue(string.Empty, code.Mobile);
							cmd.Parameters.AddWithValue(string.Empty, code.Name);
							cmd.Parameters.AddWithValue(string.Empty, code.Volume);
							cmd.Parameters.AddWithValue(string.Empty, code.SubWaybillCode);
							cmd.Parameters.AddWithValue(string.Empty, code.Memo);
							// Binds the WHERE RecordId placeholder to the id that FindCodeId
							// found.
							cmd.Parameters.AddWithValue(string.Empty, codeId);
							int updated = cmd.ExecuteNonQuery();
							if (updated > 0)
							{
								count++;
                                Utility.WriteLine("modify WlbWaybillCodeV2:" + code.WaybillCode);
							}
							#endregion
						}
					}
					// Commits the whole batch at once, after every row has been processed.
					cmd.Transaction.Commit();
					connection.Close();
				}
				return count;
				#endregion
			}
		}

		#endregion

		#region 获取订单Code 
		/// <summary>
		/// Returns one page of rows, newest first, filtered by seller, optional CP, waybill codes,
		/// order ids, name and mobile, by status and by an inclusive Created range. Paging goes by
		/// key: only RecordId below startId is returned, and at most count rows. For example,
		/// startId=1000 and count=50 gives the 50 highest ids under 1000, and the next page passes
		/// the smallest id from that result. sellerNick must not be null, since StartsWith is
		/// called on it.
		/// </summary>
		public static List<WlbWaybillCodeV2> GetWlbWaybillCodeList(string sellerNick, string cp, string waybillCode, string orderId, string name, string mobile, long startTime, long endTime, bool onlyCanceled, int startId, int count)
		{
			StringBuilder sql = new StringBuilder("SELECT * FROM WlbWaybillCodeV2 WHERE ");
			List<object> parameters = new List<object>();

			#region 卖家
			// A value starting with "(" is treated as a quoted list such as ('a','b'). Its items
			// become bound parameters through BuildInList.
			if (sellerNick.StartsWith("("))
			{
                // The marker entry is recognised only after a comma, so it is never matched at
                // index 0. When it is the first item it stays an ordinary IN item.
                if (sellerNick.IndexOf(",'EX:微商打单助手'")>0)
                {
                    // The marker item is removed from the list, and any SellerNick starting with
                    // EX: is OR-ed in. The parentheses keep that OR from swallowing the AND
                    // filters that follow.
                    sql.AppendFormat(" (SellerNick in {0}", BuildInList(sellerNick.Replace(",'EX:微商打单助手'", string.Empty), parameters));
                    sql.Append(" OR SellerNick Like 'EX:%')");
                }
                else
                {
                    sql.AppendFormat(" SellerNick in {0}", BuildInList(sellerNick, parameters));
                }
			}
            else if (sellerNick.StartsWith("EX:微商打单助手"))
            {
                // A single marker nick matches every row whose SellerNick starts with EX:.
                sql.Append(" SellerNick Like 'EX:%'");
            }
			else
            {
                // A single nick is compared exactly. Single quotes are doubled to keep the SQL
                // literal intact.
                sql.AppendFormat(" SellerNick='{0}'", sellerNick.Replace("'", "''"));
            }
			#endregion

			#region CP
			// A null or empty CP adds no CP filter, so all CPs match.
			if (!string.IsNullOrEmpty(cp))
			{
				sql.AppendFormat(" and CP='{0}'", cp.Replace("'", "''"));
			}
			#endregion

			#region waybillCode
			if (!string.IsNullOrEmpty(waybillCode))
			{
                // A comma, ASCII or full-width, anywhere after the first character switches to an
                // IN list. For example, "A1，B2,C3" becomes 'A1','B2','C3'. Spaces are not trimmed,
                // so "A1, B2" looks for " B2".
                if (waybillCode.IndexOf(",") > 0 || waybillCode.IndexOf("，") > 0)
                {
                    waybillCode = waybillCode.Replace("'", "''");
                    waybillCode = waybillCode.Replace("，", ",");
                    waybillCode = "'" + waybillCode.Replace(",", "','") + "'";
                    sql.AppendFormat(" and WaybillCode in ({0})", waybillCode);
                }
                else
                {
                    // A single waybill code must match exactly.
                    sql.AppendFormat(" and WaybillCode='{0}'", waybillCode.Replace("'", "''"));
                }
			}
			#endregion

			#region orderId
			if (!string.IsNullOrEmpty(orderId))
			{
                if (orderId.IndexOf(",")>0 || orderId.IndexOf("，") > 0)
                {
                    orderId = orderId.Replace("'","''");
                    orderId = orderId.Replace("，", ",");
                    orderId ="'"+ orderId.Replace(",","','")+"'";
                    sql.AppendFormat(" and OrderId in ({0})", orderId);
                }
                else
                {
                    // A single order id matches as a substring anywhere in OrderId, unlike the
                    // exact-match fields.
                    sql.AppendFormat(" and OrderId like '%{0}%'", orderId.Replace("'", "''"));
                }
			}
			#endregion

			#region name
			if (!string.IsNullOrEmpty(name))
			{
                // Same comma rule as for waybill codes: several names become an IN list, and a
                // single name must match exactly.
                if (name.IndexOf(",")>0 || name.IndexOf("，") > 0)
                {
                    name = name.Replace("'", "''");
                    name = name.Replace("，", ",");
                    name = "'" + name.Replace(",", "','") + "'";
                    sql.AppendFormat(" and Name in ({0})", name);

                }
                else
                {
                    sql.AppendFormat(" and Name='{0}'", name.Replace("'", "''"));
                }
				
			}
			#endregion
			#region mobile
			if (!string.IsNullOrEmpty(mobile))
			{
                // Same comma rule applied to mobile numbers.
                if (mobile.IndexOf(",") > 0 || mobile.IndexOf("，") > 0)
                {
                    mobile = mobile.Replace("'", "''");
                    mobile = mobile.Replace("，", ",");
                    mobile = "'" + mobile.Replace(",", "','") + "'";
                    sql.AppendFormat(" and Mobile in ({0})", mobile);
                }
                else
                {
                    sql.AppendFormat(" and Mobile='{0}'", mobile.Replace("'", "''"));
                }
			}
			#endregion

			#region onlyCanceled
			// Canceled rows (Status=2) and active rows (Status 0 or 1) are never returned
			// together.
			if (onlyCanceled)
			{
				sql.Append(" and Status=2");
			}
			else
			{
				sql.Append(" and Status<=1");
			}
			#endregion

			#region 创建时间
			// Both ends of the range are inclusive, in the timestamp units produced by
			// SqliteHelper.ParseTimeStamp.
			sql.AppendFormat(" and Created>={0} and Created<={1}", startTime, endTime);
			#endregion

			#region 起始Id
			sql.AppendFormat(" and RecordId<{0}", startId);
			#endregion

			// The descending order together with the RecordId bound above is what makes the paging
			// work.
			sql.Append(" order by RecordId DESC LIMIT " + count);
			SQLiteCommand cmd = new SQLiteCommand();
			lock (SqliteHelper.locker)
			{
				using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
				{
					// Parameters exist only when a seller list was parsed. Otherwise null is
					// passed.
					SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), parameters.Count > 0 ? parameters.ToArray() : null);
					// CommandBehavior.CloseConnection makes closing the reader also close the
					// connection.
					SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
					List<WlbWaybillCodeV2> logs = new List<WlbWaybillCodeV2>();
					while (dr.Read())
					{
						logs.Add(PopWlbWaybillCodeFromReader(dr));
					}
					dr.Close();
					connection.Close();
					return logs;
				}
			}
		}
		#endregion

		#region 根据内外单号和订单号获取订单作业单
        /// <summary>
        /// Returns every row in an inclusive Created range, newest first and with no limit,
        /// optionally filtered by CP and order ids. The seller is not considered.
        /// </summary>
        public static List<WlbWaybillCodeV2> GetWlbWaybillCodeList(string cp, string orderIds, long startTime, long endTime, bool onlyCanceled)
		{
			StringBuilder sql = new StringBuilder("SELECT * FROM WlbWaybillCodeV2 WHERE ");
			List<object> parameters = new List<object>();

            #region 创建时间
            sql.AppendFormat(" Created>={0} and Created<={1}", startTime, endTime);
            #endregion
            #region CP
			if (!string.IsNullOrEmpty(cp))
			{
				sql.AppendFormat(" and CP='{0}'", cp.Replace("'", "''"));
			}
			#endregion

            #region orderId
            if (!string.IsNullOrEmpty(orderIds))
            {
                // Only an ASCII comma starts a list here, and that list is bound as parameters. A
                // full-width comma is treated as part of a single id.
                if (orderIds.Contains(","))
                {
                    sql.AppendFormat(" and OrderId in {0}", BuildInList(orderIds, parameters));
                }
                else
                {
                    // A single id is matched as a substring. Here its single quotes are removed
                    // rather than doubled.
                    sql.AppendFormat(" and OrderId like '%{0}%'", orderIds.Replace("'",string.Empty));
                }
            }
            #endregion

			#region onlyCanceled
			if (onlyCanceled)
			{
				sql.Append(" and Status=2");
			}
			else
			{
				sql.Append(" and Status<=1");
			}
			#endregion

			sql.Append(" order by RecordId DESC");
			SQLiteCommand cmd = new SQLiteCommand();
			lock (SqliteHelper.locker)
			{
				using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
				{
					SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), parameters.Count > 0 ? parameters.ToArray() : null);
					SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
					List<WlbWaybillCodeV2> logs = new List<WlbWaybillCodeV2>();
					while (dr.Read())
					{
						logs.Add(PopWlbWaybillCodeFromReader(dr));
					}
					dr.Close();
					connection.Close();
					return logs;
				}
			}
		}
		#endregion
        #region 根据卖家获取订单作业单的数量
        /// <summary>
        /// Counts active rows (Status 0 or 1) for a seller within an inclusive Created range. It
        /// returns 0 when the scalar comes back as DBNull.
        /// </summary>
        public static int GetWlbWaybillCodeCount(string sellerNick,long startTime,long endTime)
        {
            int count = 0;
            StringBuilder sql = new StringBuilder("SELECT Count(*) FROM WlbWaybillCodeV2 WHERE ");
            List<object> parameters = new List<object>();

            #region 卖家
            if (sellerNick.StartsWith("("))
            {
                if (sellerNick.IndexOf(",'EX:微商打单助手'") > 0)
                {
                    // Unlike the list query, the marker entry here widens the match to nicks
                    // starting with the full marker text, not just EX:.
                    sql.AppendFormat(" (SellerNick in {0}", BuildInList(sellerNick.Replace(",'EX:微商打单助手'", string.Empty), parameters));
                    sql.Append(" OR SellerNick Like 'EX:微商打单助手%')");
                }
                else
                {
                    sql.AppendFormat(" SellerNick in {0}", BuildInList(sellerNick, parameters));
                }
            }
            else if (sellerNick.StartsWith("EX:微商打单助手"))
            {
                // A marker nick is matched as a prefix of its own text, so longer nicks that begin
                // with it are also counted.
                sql.AppendFormat(" SellerNick Like '{0}%'", sellerNick.Replace("'", "''"));
            }
            else
            {
                sql.AppendFormat(" SellerNick='{0}'", sellerNick.Replace("'", "''"));
            }


            #endregion

            #region 未废弃
            sql.Append(" and Status<=1");
            #endregion 
            #region 创建时间
            sql.AppendFormat(" and Created>={0} and Created<={1}",startTime,endTime);
            #endregion

            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), parameters.Count > 0 ? parameters.ToArray() : null);
                    object val = cmd.ExecuteScalar();
                    if (!(val is System.DBNull))
                    {
                        // The scalar is parsed through its text, so the count must fit in an int.
                        count = int.Parse(val.ToString());    
                    }
                    connection.Close();
                    return count;
                }
            }
        }
        #endregion

		#region 更新订单打印时间
		/// <summary>
		/// Marks every listed code under one CP as printed in a single statement: Status becomes 1,
		/// Printed becomes now, and PrintCount goes up by 1. The codes are written into the SQL as
		/// quoted literals, and a null entry becomes ''. An empty list produces IN (), which SQLite
		/// accepts and which matches nothing, so the method returns false. It returns true when at
		/// least one row changed.
		/// </summary>
		public static bool UpdatePrinted(string cp, List<string> codes)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string code in codes)
            {
                if (builder.Length > 0)
                {
                    builder.Append(",");
                }
                builder.AppendFormat("'{0}'", (code ?? string.Empty).Replace("'", "''"));
            }
            // The two placeholders bind the print time and then cp, in that order.
            int rows = SqliteHelper.ExecuteNonQuery("UPDATE WlbWaybillCodeV2 SET Status=1, Printed=?," +
                "PrintCount=PrintCount+1 WHERE CP=? AND WaybillCode in (" + builder.ToString() + ")",
                    new object[] { SqliteHelper.ParseTimeStamp(AppCache.SystemTime),cp});
            if (rows > 0)
            {
                return true;
            }
            return false;
        }

        #region UpdatePrinted
        /// <summary>
        /// Marks each code printed in one transaction and also stores a page number. Page numbers
        /// count up from startPage in list order. For example, startPage=3 with codes X, Y, Z gives
        /// PageNo "3", "4", "5". The counter advances even for a code that matches no row. A
        /// startPage of 0 or less stores null PageNo for every code. The method returns true when
        /// any row changed.
        /// </summary>
        public static bool UpdatePrinted(string cp, List<string> codes, int startPage)
        {
            StringBuilder builder = new StringBuilder();
            int count = 0;
            lock (SqliteHelper.locker)
            {
                // Parameter order below is Printed, PageNo, CP, WaybillCode.
                var sql = "UPDATE WlbWaybillCodeV2 SET Status=1, Printed=?,PrintCount=PrintCount+1,PageNo=? WHERE CP=? AND WaybillCode=?";
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    connection.Open();
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = connection;
                    //开启事物，单个单号的保存成功与否并不会影响大局
                    cmd.Transaction = connection.BeginTransaction();
                    foreach (string code in codes)
                    {
                        cmd.CommandText = sql;
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue(string.Empty, SqliteHelper.ParseTimeStamp(AppCache.SystemTime));
                        // PageNo is stored as text. It stays null when no page numbering was
                        // requested.
                        string pageNo = null;
                        if (startPage > 0)
                        {
                            pageNo = startPage.ToString();
                            startPage++;
                        }
                        cmd.Parameters.AddWithValue(string.Empty, pageNo);
                        cmd.Parameters.AddWithValue(string.Empty, cp);
                        cmd.Parameters.AddWithValue(string.Empty, code);
                        int updated = cmd.ExecuteNonQuery();
                        if (updated > 0)
                        {
                            count++;
                            Utility.WriteLine("WlbWaybillCodeV2 UpdatePrinted:" + code + " pageNO:"+pageNo);
                        }
                    }
                    // All per-code updates are committed together.
                    cmd.Transaction.Commit();
                    connection.Close();
                }
            }
            if (count > 0)
            {
                return true;
            }
            return false;
        }
		#endregion
		#endregion

		#region 更新订单废弃状态
		/// <summary>
		/// Sets Status=2 for every listed waybill code under cp, using the same quoted-list
		/// building as UpdatePrinted. The query methods stop listing these rows as active. It
		/// returns true when at least one row changed.
		/// </summary>
		public static bool UpdateCanceled(string cp, List<string> codes)
		{
			StringBuilder builder = new StringBuilder();
			foreach (string code in codes)
			{
				if (builder.Length > 0)
				{
					builder.Append(",");
				}
				builder.AppendFormat("'{0}'", (code ?? string.Empty).Replace("'", "''"));
			}
			int rows = SqliteHelper.ExecuteNonQuery("UPDATE WlbWaybillCodeV2 SET Status=2 WHERE CP=? AND WaybillCode in (" + builder.ToString() + ")",
					new object[] {cp });
			if (rows > 0)
			{
				return true;
			}
			return false;

		}

        /// <summary>
        /// Cancels by order id. This is an exact IN match, unlike the substring match used when
        /// querying a single order id. An empty list matches no rows.
        /// </summary>
        public static bool UpdateCanceledByOrderId(string cp, List<string> orderIds)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string code in orderIds)
            {
                if (builder.Length > 0)
                {
                    builder.Append(",");
                }
                builder.AppendFormat("'{0}'", (code ?? string.Empty).Replace("'", "''"));
            }
            int rows = SqliteHelper.ExecuteNonQuery("UPDATE WlbWaybillCodeV2 SET Status=2 WHERE CP=? AND OrderId in (" + builder.ToString() + ")",
                    new object[] { cp });
            if (rows > 0)
            {
                return true;
            }
            return false;

        }
	
		#endregion

        #region 修改重量
        /// <summary>
        /// Changes the weight of one row identified by CP and waybill code. It returns false when
        /// no row matched.
        /// </summary>
        public static bool UpdateWeight(string cp,string code, double weight)
        {
            int rows = SqliteHelper.ExecuteNonQuery("UPDATE WlbWaybillCodeV2 SET Weight=? WHERE CP=? AND WaybillCode=?",
                new object[] { weight, cp, code });
            if (rows > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
		#region 移除订单
		/// <summary>
		/// Deletes the single row keyed by CP and waybill code. It returns true only when a row was
		/// removed.
		/// </summary>
		public static bool Remove(string cp, string code)
		{
			int rows = SqliteHelper.ExecuteNonQuery("DELETE FROM WlbWaybillCodeV2 WHERE CP=? AND WaybillCode=?", new object[] { cp, code });
			if (rows > 0)
			{
				return true;
			}
			return false;
		}
		#endregion

        #region 清除订单

        /// <summary>
        /// Deletes rows created before the current system time minus dayago days and returns the
        /// number deleted. With dayago=30, a row is kept only if it was created in the last 30
        /// days. With dayago=0, everything created before now is removed.
        /// </summary>
        public static int Clear(int dayago)
        {
           return SqliteHelper.ExecuteNonQuery("DELETE FROM WlbWaybillCodeV2 WHERE Created<?", new object[] { SqliteHelper.ParseTimeStamp(AppCache.SystemTime.AddDays(-dayago)) });
        }

		/// <summary>
		/// Deletes every row for one CP, whatever its status.
		/// </summary>
		public static bool Clear(string cp)
		{
			int rows = SqliteHelper.ExecuteNonQuery("DELETE FROM WlbWaybillCodeV2 WHERE CP=?", new object[] {cp });
			if (rows > 0)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region isExists
		/// <summary>
		/// Runs on the caller's connection and takes no lock itself. ExecuteScalar yields null when
		/// no row matches, which makes this return false.
		/// </summary>
		public static bool IsExists(SQLiteConnection connection, string cp, string code)
		{
			SQLiteCommand cmd = new SQLiteCommand();
			SqliteHelper.PrepareCommand(cmd, connection, "SELECT RecordId FROM WlbWaybillCodeV2 WHERE CP=? AND WaybillCode=?", new object[] { cp,code });
			object o = cmd.ExecuteScalar();
			return (o != null);
		}

		/// <summary>
		/// Returns the RecordId for CP plus code, or 0 when there is no row or the value is DBNull.
		/// SaveWlbWaybillCode treats any value of 0 or less as "insert". It uses the caller's
		/// connection, so callers holding an open transaction see their own uncommitted rows.
		/// </summary>
		public static int FindCodeId(SQLiteConnection connection, string cp, string code)
		{
			SQLiteCommand cmd = new SQLiteCommand();
			string sql = "SELECT RecordId FROM WlbWaybillCodeV2 WHERE CP=? AND WaybillCode=?";
			SqliteHelper.PrepareCommand(cmd, connection, sql, new object[] { cp, code });
			object o = cmd.ExecuteScalar();
			if ((o != null) && o != DBNull.Value)
			{
				return int.Parse(o.ToString());
			}
			return 0;
		}

		#endregion

		/// <summary>
		/// Searches an in-memory list, not the database. Matching uses ordinal, case-sensitive
		/// string equality on WaybillCode, and a null waybillCode throws.
		/// </summary>
		public static bool IsExists(List<WlbWaybillCodeV2> codes, string waybillCode)
		{
			foreach (var code in codes)
			{
				if (waybillCode.Equals(code.WaybillCode))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the newest row for an order and package, or null when none exists. It filters by
		/// neither CP nor status, so canceled rows can be returned.
		/// </summary>
		public static WlbWaybillCodeV2 FindCode(string orderId,string packageId)
		{
			SQLiteCommand cmd = new SQLiteCommand();
			lock (SqliteHelper.locker)
			{
				using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
				{
					string sql = "SELECT * FROM WlbWaybillCodeV2 WHERE OrderId=?";
					object[] parameters = new object[] { orderId };
					// An empty, null or "-1" packageId stands for the main parcel. It matches rows
					// whose PackageId is NULL, empty or "-1".
					if (string.IsNullOrEmpty(packageId) || "-1".Equals(packageId))
					{
						sql += " AND (PackageId IS NULL OR PackageId='' OR PackageId='-1')";
					}
					else
					{
						sql += " AND PackageId=?";
						parameters = new object[] { orderId, packageId };
					}
					sql += " ORDER BY RecordId DESC LIMIT 1";
					SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), parameters);
					SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
					WlbWaybillCodeV2 wlbWaybill = null;
					if (dr.Read())
					{
						wlbWaybill = PopWlbWaybillCodeFromReader(dr);
					}
					dr.Close();
					connection.Close();
					return wlbWaybill;
				}
			}

		}

        /// <summary>
        /// Returns the active rows (Status below 2) for one CP and order, oldest first. Package
        /// filtering happens in memory after reading.
        /// </summary>
        public static List<WlbWaybillCodeV2> FindCodes(string cp,string orderId, string packageIdPrefix)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    string sql = "SELECT * FROM WlbWaybillCodeV2 WHERE CP=? AND OrderId=? AND Status<2 ORDER BY RecordId";
                    SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), new object[] { cp, orderId });
                    SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    List<WlbWaybillCodeV2> list = new List<WlbWaybillCodeV2>();
                    while (dr.Read())
                    {                        
                        WlbWaybillCodeV2 wlbWaybill = PopWlbWaybillCodeFromReader(dr);
                        // Rows with no PackageId are dropped. Any other row is kept only if its
                        // PackageId starts with packageIdPrefix, and an empty prefix keeps them
                        // all.
                        if (!string.IsNullOrEmpty(wlbWaybill.PackageId) && wlbWaybill.PackageId.StartsWith(packageIdPrefix))
                        {
                            list.Add(wlbWaybill);
                        }
                    }
                    dr.Close();
                    connection.Close();
                    return list;
                }
            }
        }

		/// <summary>
		/// 有可能返回：
		/// 1条主单：packageId=-1
		/// 多条子单：packageId=123,456
		/// 多条子单和1条主单：packageId=-1,123,456
		/// </summary>
		/// <param name="orderId"></param>
		/// <returns></returns>
        public static List<WlbWaybillCodeV2> FindCodes(string orderId)
        {
            // Returns active rows for the order across all CPs, oldest first.
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    string sql = "SELECT * FROM WlbWaybillCodeV2 WHERE OrderId=? AND Status<2 ORDER BY RecordId";
                    SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), new object[] { orderId });
                    SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    List<WlbWaybillCodeV2> list = new List<WlbWaybillCodeV2>();
                    while (dr.Read())
                    {
                        WlbWaybillCodeV2 wlbWaybill = PopWlbWaybillCodeFromReader(dr);
                        list.Add(wlbWaybill);
                    }
                    dr.Close();
                    connection.Close();
                    return list;
                }
            }
        }

        /// <summary>
        /// 从分享网点取的面单号：applyId 大于 0 时只取该申请的，否则取所有申请的；取号时间在 [startTime, endTime) 内，新的在前
        /// </summary>
        public static List<WlbWaybillCodeV2> FindCodesByApplyId(long applyId, long startTime, long endTime)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    // When applyId is 0 or less, the comparison becomes ApplyId greater than that
                    // value. For example, applyId=0 gives ApplyId>0, while applyId=-5 gives
                    // ApplyId>-5, which also includes rows whose ApplyId is 0. Unlike the list
                    // queries, the Created range here excludes endTime.
                    string sql = "SELECT * FROM WlbWaybillCodeV2 WHERE " + (applyId > 0 ? "ApplyId=?" : "ApplyId>?") + " AND Created>=? AND Created<? ORDER BY RecordId DESC";
                    // All three values are always bound, in placeholder order: applyId, startTime,
                    // endTime.
                    SqliteHelper.PrepareCommand(cmd, connection, sql, new object[] { applyId, startTime, endTime });
                    SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    List<WlbWaybillCodeV2> list = new List<WlbWaybillCodeV2>();
                    while (dr.Read())
                    {
                        list.Add(PopWlbWaybillCodeFromReader(dr));
                    }
                    dr.Close();
                    return list;
                }
            }
        }

		/// <summary>
		/// Returns the row for CP plus waybill code, or null when there is none.
		/// </summary>
		public static WlbWaybillCodeV2 FindCodeByCode(string cp, string code)
		{
			SQLiteCommand cmd = new SQLiteCommand();
			lock (SqliteHelper.locker)
			{
				using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
				{
					string sql = string.Format("SELECT * FROM WlbWaybillCodeV2 WHERE CP=? AND WaybillCode=? LIMIT 1");
					SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), new object[] { cp, code });
					SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
					WlbWaybillCodeV2 wlbWaybill = null;
					if (dr.Read())
					{
						wlbWaybill = PopWlbWaybillCodeFromReader(dr);
					}
					dr.Close();
					return wlbWaybill;
				}
			}
		}

		/// <summary>
		/// 给批量打印用
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="code"></param>
		/// <returns></returns>
		public static WlbWaybillCodeV2 FindCode(SQLiteConnection connection, string cp, string code)
		{
			// Runs on the caller's connection without taking the lock. Because of
			// CommandBehavior.CloseConnection, closing the reader also closes that connection, so
			// the caller must reopen it before using it again.
			SQLiteCommand cmd = new SQLiteCommand();
			string sql = string.Format("SELECT * FROM WlbWaybillCodeV2 WHERE CP=? AND WaybillCode=? LIMIT 1");
			SqliteHelper.PrepareCommand(cmd, connection, sql.ToString(), new object[] { cp, code });
			SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
			WlbWaybillCodeV2 wlbWaybill = null;
			if (dr.Read())
			{
				wlbWaybill = PopWlbWaybillCodeFromReader(dr);
			}
			dr.Close();
			return wlbWaybill;
		}


		#region 辅助方法

		/// <summary>
		/// Turns a list text into a placeholder group and appends the item values to parameters in
		/// the same order. For example, "('a','b')" yields "(?,?)" and adds a and b. The caller
		/// must invoke it at the point where those placeholders sit relative to any other question
		/// marks. A list with no items yields "()".
		/// </summary>
		private static string BuildInList(string list, List<object> parameters)
		{
			StringBuilder holders = new StringBuilder("(");
			foreach (string item in ParseSqlList(list))
			{
				if (holders.Length > 1)
				{
					holders.Append(",");
				}
				holders.Append("?");
				parameters.Add(item);
			}
			holders.Append(")");
			return holders.ToString();
		}

		/// <summary>
		/// Splits list text into raw values. Parentheses, commas and whitespace between items are
		/// skipped. A quoted item runs to its closing quote, with '' turned back into a single
		/// quote. An unquoted item runs to the next comma or ")" and has its trailing whitespace
		/// trimmed. For example, "('O''Neil', ab c ,x)" gives O'Neil, "ab c" and x. An unclosed
		/// quote takes the rest of the text.
		/// </summary>
		private static List<string> ParseSqlList(string text)
		{
			List<string> items = new List<string>();
			int i = 0;
			int n = text.Length;
			while (i < n)
			{
				char c = text[i];
				if (c == '(' || c == ')' || c == ',' || char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				StringBuilder item = new StringBuilder();
				if (c == '\'')
				{
					i++;
					while (i < n)
					{
						if (text[i] == '\'')
						{
							if (i + 1 < n && text[i + 1] == '\'')
							{
								item.Append('\'');
								i += 2;
								continue;
							}
							i++;
							break;
						}
						item.Append(text[i]);
						i++;
					}
					items.Add(item.ToString());
				}
				else
				{
					while (i < n && text[i] != ',' && text[i] != ')')
					{
						item.Append(text[i]);
						i++;
					}
					items.Add(item.ToString().TrimEnd());
				}
			}
			return items;
		}

		/// <summary>
		/// Reads columns by name, so the query must return every column listed here, including
		/// PrintCount and PageNo, which only UpdatePrinted writes. A NULL Created or Printed
		/// becomes 0 before ParseDateTime converts it.
		/// </summary>
		private static WlbWaybillCodeV2 PopWlbWaybillCodeFromReader(SQLiteDataReader dr)
		{
			return new WlbWaybillCodeV2
			{
				RecordId = GetIntValue(dr["RecordId"]),
				CP = GetStringValue(dr["CP"]),
				WaybillCode = GetStringValue(dr["WaybillCode"]),
				SellerNick = GetStringValue(dr["SellerNick"]),
				OrderId = GetStringValue(dr["OrderId"]),
				PackageId = GetStringValue(dr["PackageId"]),
				Branch = GetStringValue(dr["Branch"]),
				ProductType = GetStringValue(dr["ProductType"]),
				ShippingCode = GetStringValue(dr["ShippingCode"]),
				ShippingName = GetStringValue(dr["ShippingName"]),
				ConsigneeCode = GetStringValue(dr["ConsigneeCode"]),
				ConsigneeName = GetStringValue(dr["ConsigneeName"]),
				ShortAddress = GetStringValue(dr["ShortAddress"]),
				Province = GetStringValue(dr["Province"]),
				City = GetStringValue(dr["City"]),
				Town = GetStringValue(dr["Town"]),
				Address = GetStringValue(dr["Address"]),
				Mobile = GetStringValue(dr["Mobile"]),
				Name = GetStringValue(dr["Name"]),
				PackageCenterCode = GetStringValue(dr["PackageCenterCode"]),
				PackageCenterName = GetStringValue(dr["PackageCenterName"]),
				PrintConfig = GetStringValue(dr["PrintConfig"]),
				Status = GetIntValue(dr["Status"]),
				Created = SqliteHelper.ParseDateTime(GetLongValue(dr["Created"])),
				Printed = SqliteHelper.ParseDateTime(GetLongValue(dr["Printed"])),
                PrintCount = GetIntValue(dr["PrintCount"]),
                PageNo = GetStringValue(dr["PageNo"]),
				Weight = GetDecimalValue(dr["Weight"]),
				Freight = GetDecimalValue(dr["Freight"]),
				Volume = GetDecimalValue(dr["Volume"]),
				SubWaybillCode = GetStringValue(dr["SubWaybillCode"]),
				ApplyId = GetIntValue(dr["ApplyId"]),
				Memo = GetStringValue(dr["Memo"])
			};
		}

		/// <summary>
		/// Parses the value's text as a long. DBNull becomes 0.
		/// </summary>
		private static long GetLongValue(object val)
		{
			if (val != DBNull.Value)
			{
				return long.Parse(val.ToString());
			}
			return 0;
		}

		/// <summary>
		/// Parses the value's text as an int. DBNull becomes 0, and a value outside the int range
		/// makes int.Parse throw.
		/// </summary>
		private static int GetIntValue(object val)
		{
			if (val != DBNull.Value)
			{
				return int.Parse(val.ToString());
			}
			return 0;
		}

		/// <summary>
		/// Parses the value's text as a decimal. DBNull becomes 0.
		/// </summary>
		private static decimal GetDecimalValue(object val)
		{
			if (val != DBNull.Value)
			{
				return decimal.Parse(val.ToString());
			}
			return 0;
		}

		/// <summary>
		/// DBNull becomes false. Otherwise the text must be "True" or "False" in any letter case,
		/// or bool.Parse throws.
		/// </summary>
		private static bool GetBooleanValue(object val)
		{
			if (val == DBNull.Value)
				return false;
			return bool.Parse(val.ToString());
        }

        /// <summary>
        /// DBNull becomes null rather than an empty string, which is why callers test with
        /// string.IsNullOrEmpty.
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
