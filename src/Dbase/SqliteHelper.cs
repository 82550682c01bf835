/*
 * Gives the program one local SQLite store. Constructing the helper runs every CREATE … IF NOT
 * EXISTS statement in order. ExecuteNonQuery and ExecuteScalar each open a fresh connection, run
 * one statement and dispose it while holding the single static lock. ExecuteNonQueryBatch instead
 * uses the caller's open connection, takes no lock, and wraps its statements in one transaction.
 * PrepareCommand is the shared step that opens a connection and binds arguments by position. The
 * time helpers convert DateTime values to and from the integer seconds kept in INTEGER time
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Evmenia.DranoNo.Windows.Dbase
{
    /// <summary>
    /// The local SQLite database, Data\local.db beside the exe. Creating an instance opens the
    /// file and creates the tables the managers in this folder read and write. Parameters are
    /// positional "?" placeholders. Local times are stored as seconds since 1970-01-01 local time.
    /// </summary>
    public class SqliteHelper
    {
        /// <summary>
        /// Public so that callers holding their own connection, as ExecuteNonQueryBatch requires,
        /// can take the same lock. The methods here that open their own connection hold it for the
        /// whole statement.
        /// </summary>
        public static readonly object locker = new object();

        /// <summary>
        /// Resolved once from the application base directory, so the location does not depend on
        /// the current working directory.
        /// </summary>
        private static readonly string DatabaseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "local.db");

        /// <summary>
        /// Statements run in array order, and each index follows the table it indexes. IF NOT
        /// EXISTS lets this run on every start without errors or data loss. It also leaves an
        /// existing table as it is, so a column added here does not reach an existing file.
        /// </summary>
        private static readonly string[] Schema = new string[]
        {
            "CREATE TABLE IF NOT EXISTS TbTrade(tid INTEGER PRIMARY KEY,seller_nick TEXT,buyer_nick TEXT,buyer_open_uid TEXT,"
                + "num INTEGER,num_iid INTEGER,status TEXT,type TEXT,price TEXT,seller_cod_fee TEXT,discount_fee TEXT,point_fee INTEGER,"
                + "has_post_fee BOOLEAN,total_fee TEXT,is_lgtype BOOLEAN,is_brand_sale BOOLEAN,is_force_wlb BOOLEAN,lg_aging TEXT,"
                + "lg_aging_type TEXT,created TEXT,pay_time TEXT,modified TEXT,end_time TEXT,buyer_message TEXT,alipay_id INTEGER,"
                + "alipay_no TEXT,seller_memo TEXT,seller_flag INTEGER,invoice_name TEXT,invoice_type TEXT,buyer_area TEXT,"
                + "buyer_email TEXT,has_yfx BOOLEAN,yfx_fee TEXT,yfx_type TEXT,has_buyer_message BOOLEAN,area_id TEXT,"
                + "credit_card_fee TEXT,step_trade_status TEXT,step_paid_fee TEXT,send_time TEXT,shipping_type TEXT,buyer_cod_fee TEXT,"
                + "express_agency_fee TEXT,adjust_fee TEXT,buyer_obtain_point_fee INTEGER,cod_fee TEXT,trade_from TEXT,cod_status TEXT,"
                + "can_rate BOOLEAN,commission_fee TEXT,trade_memo TEXT,buyer_rate BOOLEAN,trade_source TEXT,seller_can_rate BOOLEAN,"
                + "is_part_consign BOOLEAN,is_daixiao BOOLEAN,real_point_fee INTEGER,payment TEXT,seller_rate BOOLEAN,post_fee TEXT,"
                + "buyer_alipay_no TEXT,receiver_city TEXT,receiver_district TEXT,receiver_name TEXT,receiver_state TEXT,"
                + "receiver_address TEXT,receiver_zip TEXT,receiver_mobile TEXT,receiver_phone TEXT,receiver_town TEXT,consign_time TEXT,"
                + "received_payment TEXT,is_3D BOOLEAN,service_tags TEXT,trade_attr TEXT,oaid TEXT,available_confirm_fee TEXT)",
            "CREATE INDEX IF NOT EXISTS IX_TbTrade_seller_nick ON TbTrade(seller_nick,modified)",
            "CREATE TABLE IF NOT EXISTS TbOrder(oid INTEGER,tid INTEGER,seller_nick TEXT,status TEXT,title TEXT,price TEXT,"
                + "num_iid INTEGER,item_meal_id INTEGER,sku_id TEXT,num INTEGER,outer_sku_id TEXT,total_fee TEXT,payment TEXT,"
                + "discount_fee TEXT,adjust_fee TEXT,sku_properties_name TEXT,refund_id INTEGER,is_oversold BOOLEAN,end_time TEXT,"
                + "consign_time TEXT,shipping_type TEXT,bind_oid INTEGER,logistics_company TEXT,invoice_no TEXT,is_daixiao BOOLEAN,"
                + "divide_order_fee TEXT,part_mjz_discount TEXT,store_code TEXT,item_meal_name TEXT,pic_path TEXT,refund_status TEXT,"
                + "outer_iid TEXT,buyer_rate BOOLEAN,seller_rate BOOLEAN,seller_type TEXT,cid INTEGER,"
                + "manual BOOLEAN NOT NULL DEFAULT 0,shipper TEXT)",
            "CREATE INDEX IF NOT EXISTS IX_TbOrder_tid ON TbOrder(tid)",
            "CREATE INDEX IF NOT EXISTS IX_TbOrder_oid ON TbOrder(oid)",
            "CREATE TABLE IF NOT EXISTS TbPromotion(tid INTEGER,promotion_name TEXT,discount_fee TEXT,gift_item_name TEXT,"
                + "gift_item_id TEXT,gift_item_num TEXT,promotion_id TEXT)",
            "CREATE INDEX IF NOT EXISTS IX_TbPromotion_tid ON TbPromotion(tid)",
            "CREATE TABLE IF NOT EXISTS TbRefund(refund_id INTEGER PRIMARY KEY,tid INTEGER,oid INTEGER,num_iid INTEGER,num INTEGER,"
                + "total_fee TEXT,buyer_nick TEXT,seller_nick TEXT,created TEXT,modified TEXT,order_status TEXT,status TEXT,"
                + "good_status TEXT,has_good_return BOOLEAN,refund_fee TEXT,payment TEXT,reason TEXT,\"desc\" TEXT,title TEXT,"
                + "outer_id TEXT,company_name TEXT,sid TEXT,cs_status INTEGER,advance_status INTEGER,alipay_no TEXT,price TEXT,"
                + "good_return_time TEXT)",
            "CREATE TABLE IF NOT EXISTS TopTrade(RecordId INTEGER PRIMARY KEY AUTOINCREMENT,SellerNick TEXT,TradeId INTEGER,"
                + "BuyerNick TEXT,CreateTime INTEGER,ModifyTime INTEGER,IsExpress INTEGER,ExpressTime INTEGER,IsReceipt INTEGER,"
                + "ReceiptTime INTEGER,IsSendWare INTEGER,ExpressCompany TEXT,ExpressCode TEXT,SendWareTime INTEGER,IsTakeOut INTEGER,"
                + "StockFormId INTEGER,TakeOutTime INTEGER,LastUpdate INTEGER,Changed INTEGER)",
            "CREATE INDEX IF NOT EXISTS IX_TopTrade_TradeId ON TopTrade(TradeId)",
            "CREATE TABLE IF NOT EXISTS TopTradeLastTime(Nick TEXT PRIMARY KEY,LastTradeCreated INTEGER,LastTradeModified INTEGER,"
                + "TopTradeStatusLastUpdated INTEGER)",
            "CREATE TABLE IF NOT EXISTS WlbWaybillCodeV2(RecordId INTEGER PRIMARY KEY AUTOINCREMENT,CP TEXT,WaybillCode TEXT,"
                + "SellerNick TEXT,OrderId TEXT,PackageId TEXT,Branch TEXT,ProductType TEXT,ShippingCode TEXT,ShippingName TEXT,"
                + "ConsigneeCode TEXT,ConsigneeName TEXT,ShortAddress TEXT,Province TEXT,City TEXT,Town TEXT,Address TEXT,Mobile TEXT,"
                + "Name TEXT,Status INTEGER,Created INTEGER,Printed INTEGER,PrintCount INTEGER NOT NULL DEFAULT 0,PageNo TEXT,"
                + "Weight DECIMAL,Freight DECIMAL,Volume DECIMAL,PackageCenterCode TEXT,PackageCenterName TEXT,PrintConfig TEXT,"
                + "SubWaybillCode TEXT,ApplyId INTEGER,Memo TEXT)",
            "CREATE INDEX IF NOT EXISTS IX_WlbWaybillCodeV2_Code ON WlbWaybillCodeV2(CP,WaybillCode)",
            "CREATE INDEX IF NOT EXISTS IX_WlbWaybillCodeV2_OrderId ON WlbWaybillCodeV2(OrderId)",
            "CREATE TABLE IF NOT EXISTS ProductReference(RecordId INTEGER PRIMARY KEY AUTOINCREMENT,SellerNick TEXT,ItemId INTEGER,"
                + "Code TEXT,SkuId TEXT,SkuCode TEXT,SkuName TEXT,Modified INTEGER)",
            "CREATE INDEX IF NOT EXISTS IX_ProductReference_Item ON ProductReference(SellerNick,ItemId)",
            "CREATE TABLE IF NOT EXISTS CustomArea(RecordId INTEGER PRIMARY KEY AUTOINCREMENT,Nick TEXT,AreaTitle TEXT,"
                + "AreaIdSet TEXT,AreaNameSet TEXT,CreateTime INTEGER)"
        };

        /// <summary>
        /// Opens the database, creating the file and its tables when they are missing.
        /// </summary>
        public SqliteHelper()
        {
            lock (locker)
            {
                // CreateDirectory does nothing when the folder exists. SQLite creates a missing
                // database file on open, but it does not create a missing folder.
                Directory.CreateDirectory(Path.GetDirectoryName(DatabaseFile));
                using (SQLiteConnection connection = GetSQLiteConnection())
                {
                    // One command is reused for every statement. PrepareCommand opens the
                    // connection on the first pass and resets the text and parameters each time.
                    SQLiteCommand cmd = new SQLiteCommand();
                    foreach (string sql in Schema)
                    {
                        // A null args array leaves the command with no parameters.
                        PrepareCommand(cmd, connection, sql, null);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// A new connection to the database, not yet open.
        /// </summary>
        public static SQLiteConnection GetSQLiteConnection()
        {
            return new SQLiteConnection("Data Source=" + DatabaseFile);
        }

        /// <summary>
        /// Opens the connection when it is closed and sets the command's text and positional parameters.
        /// </summary>
        public static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection connection, string sql, params object[] args)
        {
            // An already open connection is left as it is, so one connection can serve many
            // prepared commands in a batch.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            cmd.Connection = connection;
            cmd.CommandText = sql;
            cmd.CommandType = CommandType.Text;
            // Needed because commands are reused. Without it, arguments from the previous
            // statement would stay bound.
            cmd.Parameters.Clear();
            if (args != null)
            {
                foreach (object arg in args)
                {
                    // Every parameter gets an empty name, so binding is by position. In "UPDATE
                    // TopTrade SET Changed=? WHERE TradeId=?" with args 1 and 42L, the first ?
                    // gets 1 and the second gets 42.
                    cmd.Parameters.AddWithValue(string.Empty, arg);
                }
            }
        }

        /// <summary>
        /// Returns the affected-row count SQLite reports. A bare null as the only argument makes
        /// args null and binds nothing; cast it to object to bind one null value.
        /// </summary>
        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            lock (locker)
            {
                using (SQLiteConnection connection = GetSQLiteConnection())
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    PrepareCommand(cmd, connection, sql, args);
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs the statements in one transaction on an open connection; returns the rows they changed.
        /// </summary>
        public static int ExecuteNonQueryBatch(SQLiteConnection connection, List<string> sqlList, List<object[]> argsList)
        {
            // BeginTransaction runs before PrepareCommand could open the connection, which is why
            // the connection must already be open. sqlList and argsList are paired by index.
            int rows = 0;
            // If any statement throws, Commit is skipped and disposing the transaction rolls back
            // the earlier statements, so the batch applies all or nothing.
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                SQLiteCommand cmd = new SQLiteCommand();
                // PrepareCommand changes only the connection, text and parameters, so every
                // statement runs inside this transaction.
                cmd.Transaction = transaction;
                for (int i = 0; i < sqlList.Count; i++)
                {
                    PrepareCommand(cmd, connection, sqlList[i], argsList[i]);
                    // Sums the per-statement counts: an insert of 1 row followed by an update of 3
                    // rows returns 4.
                    rows += cmd.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            return rows;
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row.
        /// </summary>
        public static object ExecuteScalar(string sql, params object[] args)
        {
            // A SQL NULL in the first cell comes back as DBNull.Value, not null, so callers must
            // check for both.
            lock (locker)
            {
                using (SQLiteConnection connection = GetSQLiteConnection())
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    PrepareCommand(cmd, connection, sql, args);
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// ToLocalTime treats this unspecified date as UTC, so Epoch is the Unix epoch shown on the
        /// local clock, for example 08:00 that day at UTC+8. Stamps then equal Unix seconds for
        /// local times whose offset matches the one used for 1970.
        /// </summary>
        private static readonly DateTime Epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        /// <summary>
        /// Seconds since 1970-01-01 local time.
        /// </summary>
        public static long ParseTimeStamp(DateTime time)
        {
            // Subtract ignores DateTimeKind, so a UTC value is measured as if it were local. The
            // cast truncates toward zero: 1.9 s after Epoch gives 1, and -1.9 s gives -1.
            return (long)time.Subtract(Epoch).TotalSeconds;
        }

        public static DateTime ParseDateTime(long timeStamp)
        {
            // The result has Kind Local. For times after Epoch, ParseDateTime(ParseTimeStamp(t))
            // returns t without its fraction of a second.
            return Epoch.AddSeconds(timeStamp);
        }
    }
}
