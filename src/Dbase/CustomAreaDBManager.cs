/*
 * Stores and reads CustomArea records in a SQLite table through SqliteHelper, with static methods
 * to insert, update, list, delete one record and clear the table. Writes go through
 * SqliteHelper.ExecuteNonQuery, with values listed in the same order as the ? placeholders. The
 * listing opens its own connection and reader while holding SqliteHelper.locker. Creation time is
 * written as a number from ParseTimeStamp and read back through ParseDateTime, so those two
 * conversions must stay matched.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Dbase
{
    public class CustomAreaDBManager
    {
        #region Create 创建
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="customArea">对象CustomArea</param>
        /// <returns>true成功 false失败</returns>
        public static bool Create(CustomArea customArea)
        {
            // RecordId is not supplied here, and CreateTime comes from AppCache.SystemTime rather
            // than from the passed object.
            int result = SqliteHelper.ExecuteNonQuery
                (
                "INSERT INTO CustomArea(Nick, AreaTitle, AreaIdSet, AreaNameSet, CreateTime) VALUES(?,?,?,?,?)",
                new object[]{
                    customArea.Nick,
                    customArea.AreaTitle,
                    customArea.AreaIdSet,
                    customArea.AreaNameSet,
                    SqliteHelper.ParseTimeStamp(AppCache.SystemTime)
                }
                );
            // A positive affected-row count means the insert took effect; zero or less gives
            // false.
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Update 更新
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="customArea">对象CustomArea</param>
        /// <returns>true成功 false失败</returns>
        public static bool Update(CustomArea customArea)
        {
            // Nick and CreateTime are left unchanged, and the row is chosen by RecordId, so the
            // object must carry an existing id.
            int result = SqliteHelper.ExecuteNonQuery
                (
                "UPDATE CustomArea SET AreaTitle=?, AreaIdSet=?, AreaNameSet=? WHERE RecordId=?",
                new object[]{
                    customArea.AreaTitle,
                    customArea.AreaIdSet,
                    customArea.AreaNameSet,
                    customArea.RecordId
                }
                );
            // When no row has that RecordId the count is 0 and the method returns false.
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region GetList 获取CustomArea列表
        /// <summary>
        /// 获取CustomArea列表
        /// </summary>
        /// <returns>List(CustomArea)</returns>
        public static List<CustomArea> GetList()
        {
            string strSql = "SELECT RecordId, Nick, AreaTitle, AreaIdSet, AreaNameSet, CreateTime FROM CustomArea";

            SQLiteCommand cmd = new SQLiteCommand();
            // Holding the shared lock keeps this read from running alongside other code that locks
            // on the same object.
            lock (SqliteHelper.locker)
            {
                using (SQLiteConnection conn = SqliteHelper.GetSQLiteConnection())
                {
                    SqliteHelper.PrepareCommand(cmd, conn, strSql, null);
                    // CloseConnection makes closing the reader also close the connection.
                    SQLiteDataReader SQLiteDataReader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    List<CustomArea> dataList = new List<CustomArea>();
                    // An empty table yields an empty list, never null.
                    while (SQLiteDataReader.Read())
                    {
                        CustomArea customArea = new CustomArea();
                        customArea.RecordId = Convert.ToInt32(SQLiteDataReader["RecordId"]);
                        // Convert.ToString turns a NULL text column into an empty string.
                        customArea.Nick = Convert.ToString(SQLiteDataReader["Nick"]);
                        customArea.AreaTitle = Convert.ToString(SQLiteDataReader["AreaTitle"]);
                        customArea.AreaIdSet = Convert.ToString(SQLiteDataReader["AreaIdSet"]);
                        customArea.AreaNameSet = Convert.ToString(SQLiteDataReader["AreaNameSet"]);
                        customArea.CreateTime = SqliteHelper.ParseDateTime(Convert.ToInt64(SQLiteDataReader["CreateTime"]));
                        dataList.Add(customArea);
                    }
                    SQLiteDataReader.Close();
                    conn.Close();

                    return dataList;
                }
            }
        }
        #endregion

        #region Clear 清空CustomArea数据
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="recordId">对象recordId</param>
        /// <returns>int</returns>
        public static int Delete(int recordId)
        {
            // Returns the affected-row count, which is 0 when no record has that id.
            return SqliteHelper.ExecuteNonQuery("DELETE FROM CustomArea WHERE RecordId=?", new object[] { recordId });
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        /// <returns>int</returns>
        public static int Clear()
        {
            // With no WHERE clause, every CustomArea row is removed and the removed count is
            // returned.
            return SqliteHelper.ExecuteNonQuery("DELETE FROM CustomArea");
        }
        #endregion
    }
}
