/*
 * Stores and reads refund records in the local SQLite table TbRefund. SaveRefunds first checks
 * which incoming refund ids already exist, then inserts or updates each refund inside a single
 * transaction. GetRefundList builds a filtered SELECT in which the placeholders and the argument
 * list grow in step, and turns each row into a Refund through PopRefundFromReader and the
 * Get*Value converters. GetLastModified and Clear work per seller nick on the modified column.
 * Writes and list queries run under SqliteHelper.locker, so they are serialized with any other
 * code that takes that lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using Top.Api.Domain;
using System.Data.Common;
using System.Data;

namespace Evmenia.DranoNo.Windows.Dbase
{
    /// <summary>
    /// 退款管理
    /// </summary>
    public class TBRefundManager
    {
        #region Create/Modify
        /// <summary>
        /// 创建/修改退款
        /// </summary>
        public static void SaveRefunds(List<Top.Api.Domain.Refund> refunds)
        {
            // The 27 ? placeholders are positional, so the parameters below must be added in
            // exactly this column order.
            string CREATE_STRING = @"INSERT INTO TbRefund(refund_id,tid,oid,num_iid,num,
total_fee,buyer_nick,seller_nick,created,modified,
order_status,status,good_status,has_good_return,refund_fee,
payment,reason,desc,title,outer_id,company_name,sid,
cs_status,advance_status,alipay_no,price,good_return_time) 
Values(?,?,?,?,?,
?,?,?,?,?,
?,?,?,?,?,
?,?,?,?,?,?,?,
?,?,?,?,?)";
            // Only status, money, logistics, reason and timing columns are refreshed. Tid, oid,
            // item, num, buyer, seller, created, title, outer_id and price keep the values written
            // at first insert. The final ? binds refund_id.
            string UPDATE_STRING = @"UPDATE TbRefund SET modified=?,order_status=?,status=?,good_status=?,has_good_return=?,
refund_fee=?,payment=?,company_name=?,sid=?,cs_status=?,
advance_status=?,good_return_time=?,reason=?,desc=?,alipay_no=? WHERE refund_id=?";

            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    connection.Open();
                    // Filled before the transaction begins. A refund id recorded here goes to the
                    // UPDATE branch, and any other id goes to INSERT.
                    Dictionary<long, bool> exists = new Dictionary<long, bool>();
                    //ORDER REFUND
                    foreach (Refund refund in refunds)
                    {
                        if (IsExists(connection, refund.RefundId))
                        {
                            exists[refund.RefundId] = true;
                        }
                    }

                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = connection;
                    // All inserts and updates share one transaction, so none of them is committed
                    // unless the whole loop finishes and Commit runs.
                    cmd.Transaction = connection.BeginTransaction();

                    //ORDER REFUND
                    foreach (Refund refund in refunds)
                    {
                        if (!exists.ContainsKey(refund.RefundId))
                        {
                            cmd.CommandText = CREATE_STRING;
                            // The same command object is reused for every refund, so the previous
                            // refund's parameters must be removed first or they would accumulate.
                            cmd.Parameters.Clear();
                            // Empty names make these positional parameters, bound in the order
                            // they are added to match the ? list of CREATE_STRING.
                            cmd.Parameters.AddWithValue(string.Empty, refund.RefundId);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Tid);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Oid);
                            cmd.Parameters.AddWithValue(string.Empty, refund.NumIid);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Num);
                            cmd.Parameters.AddWithValue(string.Empty, refund.TotalFee);
                            cmd.Parameters.AddWithValue(string.Empty, refund.BuyerNick);
                            cmd.Parameters.AddWithValue(string.Empty, refund.SellerNick);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Created);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Modified);
                            cmd.Parameters.AddWithValue(string.Empty, refund.OrderStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Status);
                            cmd.Parameters.AddWithValue(string.Empty, refund.GoodStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.HasGoodReturn);
                            cmd.Parameters.AddWithValue(string.Empty, refund.RefundFee);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Payment);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Reason);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Desc);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Title);
                            cmd.Parameters.AddWithValue(string.Empty, refund.OuterId);
                            cmd.Parameters.AddWithValue(string.Empty, refund.CompanyName);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Sid);
                            cmd.Parameters.AddWithValue(string.Empty, refund.CsStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.AdvanceStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.AlipayNo);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Price);
                            cmd.Parameters.AddWithValue(string.Empty, refund.GoodReturnTime);
                            cmd.ExecuteNonQuery();
                            Utility.WriteLine("create Refund:" + refund.RefundId);
                        }
                        else
                        {
                            cmd.CommandText = UPDATE_STRING;
                            cmd.Parameters.Clear();
                            // The order must follow UPDATE_STRING: fifteen SET values first, then
                            // refund_id last for the WHERE clause.
                            cmd.Parameters.AddWithValue(string.Empty, refund.Modified);
                            cmd.Parameters.AddWithValue(string.Empty, refund.OrderStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Status);
                            cmd.Parameters.AddWithValue(string.Empty, refund.GoodStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.HasGoodReturn);
                            cmd.Parameters.AddWithValue(string.Empty, refund.RefundFee);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Payment);
                            cmd.Parameters.AddWithValue(string.Empty, refund.CompanyName);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Sid);
                            cmd.Parameters.AddWithValue(string.Empty, refund.CsStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.AdvanceStatus);
                            cmd.Parameters.AddWithValue(string.Empty, refund.GoodReturnTime);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Reason);
                            cmd.Parameters.AddWithValue(string.Empty, refund.Desc);
                            cmd.Parameters.AddWithValue(string.Empty, refund.AlipayNo);
                            cmd.Parameters.AddWithValue(string.Empty, refund.RefundId);
                            cmd.ExecuteNonQuery();
                            Utility.WriteLine("modify Refund:" + refund.RefundId);
                        }

                    }

                    cmd.Transaction.Commit();
                    connection.Close();

                }
            }
        }
        /// <summary>
        /// Runs the lookup on the caller's already-open connection. ExecuteScalar yields null when
        /// no row matches, so any returned value means the id is present.
        /// </summary>
        private static bool IsExists(SQLiteConnection connection, long rid)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            SqliteHelper.PrepareCommand(
                cmd,
                connection,
                "SELECT refund_id FROM TbRefund WHERE refund_id=?",
                new object[] { rid });
            object foundId = cmd.ExecuteScalar();
            return (foundId != null);
        }
        #endregion

        /// <summary>
        /// Returns the newest stored modified value for the seller as text, or null when that
        /// seller has no refunds. SQLite table names ignore case, so TBRefund is the same table as
        /// TbRefund.
        /// </summary>
        public static string GetLastModified(string nick)
        {
            object lastModified = SqliteHelper.ExecuteScalar("SELECT modified FROM TBRefund WHERE seller_nick=? Order by modified desc limit 1", new object[] { nick });
            if (lastModified == null)
            {
                return null;
            }
            return lastModified.ToString();
        }
        #region Query

        /// <summary>
        /// Each appended ? is paired with one args entry in the same order, and empty optional
        /// filters add nothing. Example: seller "a", status "X" and all other filters empty give
        /// "r.created&gt;=? and r.created&lt;=? and r.seller_nick=? and r.status=?" with args
        /// start, end, "a", "X".
        /// </summary>
        public static List<Refund> GetRefundList(string sellerNick, string startTime, string endTime, string buyerNick
            , string status, string goodStatus, string mailno, string refundTid)
        {
            List<object> args = new List<object>();
            // The left join attaches an order's logistics_company only to refunds without a goods
            // return that also match on tid and oid. For every other refund, order_company is
            // null.
            StringBuilder sb = new StringBuilder("SELECT r.*,o.logistics_company as order_company FROM TbRefund r LEFT JOIN TbOrder o ON not(r.has_good_return) and  r.tid = o.tid and r.oid = o.oid  WHERE ");
            // Both time bounds are inclusive and are compared against created in its stored form.
            sb.Append(" r.created>=? and r.created<=?");
            args.Add(startTime);
            args.Add(endTime);
            // A value starting with "(" is treated as a quoted nick list. For example, "('a','b')"
            // becomes "r.seller_nick in (?,?)" with args a and b.
            if (sellerNick.StartsWith("("))
            {
                StringBuilder sbNick = new StringBuilder();
                foreach (string nick in ParseNickList(sellerNick))
                {
                    if (sbNick.Length > 0)
                    {
                        sbNick.Append(",");
                    }
                    sbNick.Append("?");
                    args.Add(nick);
                }
                sb.AppendFormat(" and r.seller_nick in ({0})", sbNick.ToString());
            }
            else
            {
                sb.Append(" and r.seller_nick=?");
                args.Add(sellerNick);
            }
            if (!string.IsNullOrEmpty(status))
            {
                sb.Append(" and r.status=?");
                args.Add(status);
            }
            if (!string.IsNullOrEmpty(goodStatus))
            {
                sb.Append(" and r.good_status=?");
                args.Add(goodStatus);
            }
            if (!string.IsNullOrEmpty(buyerNick))
            {
                sb.Append(" and r.buyer_nick=?");
                args.Add(buyerNick);
            }
            if (!string.IsNullOrEmpty(mailno))
            {
                //同时支持查询多个物流单号
                if (mailno.Contains(","))
                {
                    // Each non-blank comma-separated entry is trimmed and bound to its own
                    // placeholder. For example, "A1, ,B2" gives "r.sid in (?,?)" with A1 and B2.
                    // If every entry is blank, no sid filter is added.
                    StringBuilder sbS = new StringBuilder();
                    string[] a = mailno.Split(',');
                    foreach (string s in a)
                    {
                        if (s.Trim().Length > 0)
                        {
                            if (sbS.Length > 0)
                            {
                                sbS.Append(",");
                            }
                            sbS.Append("?");
                            args.Add(s.Trim());
                        }
                    }

                    if (sbS.Length > 0)
                    {
                        sb.AppendFormat(" and r.sid in ({0})", sbS.ToString());
                    }
                }
                else
                {
                    // A single tracking number is matched exactly and is not trimmed.
                    sb.Append(" and r.sid=?");
                    args.Add(mailno);
                }
            }
            if (!string.IsNullOrEmpty(refundTid))
            {
                //同时支持查询多个交易编号
                if (refundTid.Contains(","))
                {
                    // Entries made of six digits starting with 1 or 2, a hyphen, then at least 13
                    // digits, are converted by PinDuoDuoUtil.ParseShortTid. All other entries go
                    // through Utility.ParseLong.
                    System.Text.RegularExpressions.Regex Regex2 = new System.Text.RegularExpressions.Regex(@"^[1-2]\d{5}-(\d{13,})$");
                    StringBuilder sbS = new StringBuilder();
                    // These values are kept apart from args because the same placeholder list is
                    // used twice below.
                    List<object> tidArgs = new List<object>();
                    string[] a = refundTid.Split(',');
                    foreach (string s in a)
                    {
                        if (s.Trim().Length > 0)
                        {
                            if (sbS.Length > 0)
                            {
                                sbS.Append(",");
                            }
                            sbS.Append("?");
                            System.Text.RegularExpressions.Match m = Regex2.Match(s.Trim());
                            if (m.Success)
                            {//拼多多短编号处理
                                tidArgs.Add(PinDuoDuoUtil.ParseShortTid(s.Trim()));
                            }
                            else
                            {
                                tidArgs.Add(Utility.ParseLong(s.Trim()));
                            }
                        }
                    }
                    if (sbS.Length > 0)
                    {
                        // sbS fills both IN lists, so tidArgs is appended twice to bind both of
                        // them. For example, "11,22" gives "(r.tid in (?,?) or r.refund_id in
                        // (?,?))" with args 11, 22, 11, 22.
                        sb.AppendFormat(" and (r.tid in ({0}) or r.refund_id in ({1}))", sbS, sbS);
                        args.AddRange(tidArgs);
                        args.AddRange(tidArgs);
                    }
                }
                else
                {
                    // A single value is parsed with Utility.ParseLong and written into the SQL
                    // text as a number instead of being bound. The short-number pattern is not
                    // applied in this branch.
                    sb.AppendFormat(" and (r.tid={0} or r.refund_id={1})", Utility.ParseLong(refundTid), Utility.ParseLong(refundTid));
                }
            }
            sb.Append(" order by r.created desc");
            SQLiteCommand cmd = new SQLiteCommand();
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection connection = SqliteHelper.GetSQLiteConnection())
                {
                    SqliteHelper.PrepareCommand(
                        cmd,
                        connection,
                         sb.ToString(),
                        args.ToArray());

                    // CloseConnection ties the connection's lifetime to the reader. Rows arrive
                    // with the newest created first.
                    SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    List<Refund> Refunds = new List<Refund>();
                    while (dr.Read())
                    {
                        Refunds.Add(PopRefundFromReader(dr));
                    }
                    dr.Close();
                    connection.Close();
                    return Refunds;
                }
            }
        }

        /// <summary>
        /// Example: "('a', 'b''c', )" loses its outer parentheses, is split on commas, and each
        /// part is unquoted with doubled quotes turned into one, giving a and b'c. Empty parts are
        /// dropped. Only one leading "(" and one trailing ")" are removed.
        /// </summary>
        private static List<string> ParseNickList(string list)
        {
            List<string> nicks = new List<string>();
            string s = list.Trim();
            if (s.StartsWith("(")) s = s.Substring(1);
            if (s.EndsWith(")")) s = s.Substring(0, s.Length - 1);
            foreach (string part in s.Split(','))
            {
                string nick = part.Trim();
                if (nick.Length >= 2 && nick[0] == '\'' && nick[nick.Length - 1] == '\'')
                {
                    nick = nick.Substring(1, nick.Length - 2).Replace("''", "'");
                }
                if (nick.Length > 0)
                {
                    nicks.Add(nick);
                }
            }
            return nicks;
        }

        /// <summary>
        /// Scans the list in order and returns the first refund with the given tid, or null if none
        /// matches.
        /// </summary>
        private static Refund FindRefund(List<Refund> Refunds, long tid)
        {
            foreach (Refund refund in Refunds)
            {
                if (refund.Tid == tid)
                {
                    return refund;
                }
            }
            return null;
        }
        #endregion

        #region Clear
        /// <summary>
        /// 清除
        /// </summary>
        public static int Clear(string seller_nick, int dayago)
        {
            // Deletes the seller's rows whose modified value is earlier than AppCache.SystemTime
            // minus dayago days, as rendered by ParseTimeStamp. For example, dayago 30 keeps only
            // rows modified within the last 30 days. Returns the count from ExecuteNonQuery.
            return SqliteHelper.ExecuteNonQuery("DELETE FROM TbRefund WHERE seller_nick=? AND modified<?",
                new object[] { seller_nick, SqliteHelper.ParseTimeStamp(AppCache.SystemTime.AddDays(-dayago)) });
        }
        #endregion

        #region Pop



        /// <summary>
        /// These column names must match TbRefund plus the order_company alias produced by the join
        /// in GetRefundList.
        /// </summary>
        private static Refund PopRefundFromReader(SQLiteDataReader dr)
        {
            Refund refund = new Refund();
            refund.RefundId = GetLongValue(dr["refund_id"]);
            refund.Tid = GetLongValue(dr["tid"]);
            refund.Oid = GetLongValue(dr["oid"]);
            refund.NumIid = GetLongValue(dr["num_iid"]);
            refund.Num = GetLongValue(dr["num"]);
            // Money columns are read as text and then passed through Utility.FormatMoney.
            refund.TotalFee = Utility.FormatMoney(GetStringValue(dr["total_fee"]));
            refund.BuyerNick = GetStringValue(dr["buyer_nick"]);
            refund.SellerNick = GetStringValue(dr["seller_nick"]);
            refund.Created = GetStringValue(dr["created"]);
            refund.Modified = GetStringValue(dr["modified"]);
            refund.OrderStatus = GetStringValue(dr["order_status"]);
            refund.Status = GetStringValue(dr["status"]);
            // When the stored status is null and the seller nick starts with "DY:", the refund is
            // given the status WAIT_SELLER_AGREE.
            if (refund.Status == null && refund.SellerNick.StartsWith("DY:"))
            {
                refund.Status = "WAIT_SELLER_AGREE";
            }
            refund.GoodStatus = GetStringValue(dr["good_status"]);
            refund.HasGoodReturn = GetBooleanValue(dr["has_good_return"]);
            refund.RefundFee = Utility.FormatMoney(GetStringValue(dr["refund_fee"]));
            refund.Payment = Utility.FormatMoney(GetStringValue(dr["payment"]));
            refund.Reason = GetStringValue(dr["reason"]);
            refund.Desc = GetStringValue(dr["desc"]);
            refund.Title = GetStringValue(dr["title"]);
            refund.OuterId = GetStringValue(dr["outer_id"]);
            refund.CompanyName = GetStringValue(dr["company_name"]);
            refund.Sid = GetStringValue(dr["sid"]);
            refund.CsStatus = GetLongValue(dr["cs_status"]);
            refund.AdvanceStatus = GetLongValue(dr["advance_status"]);
            refund.AlipayNo = GetStringValue(dr["alipay_no"]);
            refund.Price = Utility.FormatMoney(GetStringValue(dr["price"]));
            refund.GoodReturnTime = GetStringValue(dr["good_return_time"]);
            // The joined order's logistics company is carried in OperationContraint.
            refund.OperationContraint = GetStringValue(dr["order_company"]);
            return refund;
        }

        /// <summary>
        /// Database nulls become 0. Other values are parsed from their text form, so non-numeric
        /// text throws.
        /// </summary>
        private static long GetLongValue(object val)
        {
            if (val != DBNull.Value)
            {
                return Int64.Parse(val.ToString());
            }
            return 0;
        }
        private static bool GetBooleanValue(object val)
        {
            // Database nulls become false. Otherwise the text must be "true" or "false" in any
            // letter case, or bool.Parse throws.
            return !val.Equals(DBNull.Value) && bool.Parse(val.ToString());
        }
        /// <summary>
        /// Database nulls stay null and do not become empty strings.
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
