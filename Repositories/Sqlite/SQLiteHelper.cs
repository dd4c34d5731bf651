/*
 * Runs SQL against one local SQLite database file in the program folder. Every public method
 * rebuilds the connection strings, creates the file when it is absent and opens a new connection.
 * The non-generic ExecuteNonQuery and ExecuteQuery overloads wrap their statement in a transaction
 * that is committed on success; a SQLiteException is rolled back and logged instead of thrown.
 * ChangePassword must run first, as InitialSQLiteDB does, because it fills the key that the keyed
 * connection string carries; before that, the string ends in an empty Password value.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Collections.Generic;
using System.Data;
using DalmeVel.Utilities;

namespace Repositories.Sqlite
{
    /// <summary>
    /// SQLite操作的通用类。
    /// </summary>
    internal class SQLiteHelper
    {
        
        #region const variables

        private const string LogFormat = "Repositories.Sqlite,SQLiteHelper,";
        #endregion

        #region static variables

        /// <summary>
        /// File name only. SetConnectionString joins it to |DataDirectory| for connecting and to
        /// the program folder for the existence check.
        /// </summary>
        private const string DataBase = "Obnelix.db";

        private static string localFolderPath;
        /// <summary>
        /// Carries the key. Rebuilt on every call from sqlitepassword, so it holds the key from the
        /// last ChangePassword.
        /// </summary>
        private static string connectionString;
        /// <summary>
        /// Used only by ChangePassword's fallback, to open a file that has no key yet.
        /// </summary>
        private static string connectionStringWithoutPassword;

        /// <summary>
        /// 密钥
        /// </summary>
        private static string sqlitepassword;

        #endregion

        #region static method

        /// <summary>
        /// 设置连接字符串
        /// </summary>
        private static void SetConnectionString()
        {
            // Pooling=true lets the many short-lived connections reuse underlying handles, and
            // FailIfMissing=false lets opening create the file as well.
            connectionStringWithoutPassword = "Data Source=|DataDirectory|\\" + DataBase + ";Version=3;Pooling=true;FailIfMissing=false;";
            connectionString = "Data Source=|DataDirectory|\\" + DataBase + ";Version=3;Pooling=true;FailIfMissing=false;Password=" + sqlitepassword;
            // The file is checked and created in the program's folder, the folder that
            // |DataDirectory| names when no data directory is set.
            localFolderPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + "\\";
        }  

        /// <summary>
        /// 将名称转义为SQL标识符
        /// </summary>
        /// <param name="name">表名或字段名</param>
        /// <returns>转义后的标识符</returns>
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any quote inside, so a"b becomes "a""b";
            // null becomes the empty identifier "". Table and column names cannot be bound as
            // parameters, so this is how they enter the SQL.
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 更改密钥
        /// </summary>
        /// <returns></returns>
        public static bool ChangePassword()
        {
            bool keySet = false;
            try
            {
                //获取新的密钥
                sqlitepassword = CommonTools.MD5Encrypt16("SQLITE_PASSWORD_PLACEHOLDER", new System.Text.UTF8Encoding());
                //设置连接方式
                SetConnectionString();
                //判断数据库文件是否存在，不存在则创建
                if (!File.Exists(localFolderPath + DataBase))
                {
                    // Creates an empty file so that the open below has a file to key.
                    SQLiteConnection.CreateFile(localFolderPath + DataBase);
                }
                // First attempt: open with the key, as every later call will.
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    try
                    {
                        conn.Open();
                        // Re-keys the file with the same key it was just opened with; reaching the
                        // next line sets keySet.
                        conn.ChangePassword(sqlitepassword);
                        keySet = true;
                    }
                    catch (SQLiteException)
                    {
                        // If the keyed open fails (a file without a key), open it without a
                        // password and set the key. An error here leaves keySet false and is logged
                        // by the outer catch.
                        using (SQLiteConnection unkeyedConn = new SQLiteConnection(connectionStringWithoutPassword))
                        {
                            unkeyedConn.Open();
                            unkeyedConn.ChangePassword(sqlitepassword);
                            keySet = true;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }
            // True once either the keyed path or the unkeyed path re-keyed the file; false when
            // both failed.
            return keySet;
        }

        /// <summary>
        /// 检测本地表格字段
        /// </summary>
        /// <param name="table"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        public static int CheckDataTableColumn(string table, List<string> columns)
        {
            // Stays -1 unless the ALTER batch runs; then it takes whatever that ExecuteNonQuery
            // reports.
            int result = -1;
            try
            {
                DataTable dt = new DataTable();
                //设置连接方式
                SetConnectionString();
                //判断数据库文件是否存在，不存在则创建
                if (!File.Exists(localFolderPath + DataBase))
                {
                    SQLiteConnection.CreateFile(localFolderPath + DataBase);
                }
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    string sql = "PRAGMA table_info(" + QuoteIdentifier(table) + ")";
                    conn.Open();

                    // The read runs in its own transaction on this first connection, which is
                    // disposed before any ALTER runs on a second one.
                    SQLiteTransaction trans = conn.BeginTransaction();
                    using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                    {
                        try
                        {
                            using (SQLiteDataReader reader = comm.ExecuteReader())
                            {
                                dt.Load(reader);
                                trans.Commit();
                            }
                        }
                        catch (SQLiteException ex)
                        {
                            dt.Dispose();
                            trans.Rollback();
                            DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteQuery," + ex.Message);
                        }


                    }
                }

                if (dt != null && columns != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Exact, case-sensitive comparison with ==. The caller's list is changed
                        // in place, and List.Remove drops only the first copy of a name, so each
                        // name should appear once.
                        if (columns.Find(c => c == dt.Rows[i].ItemArray[1].ToString()) != null)
                        {
                            columns.Remove(dt.Rows[i].ItemArray[1].ToString());
                        }
                    }

                    // Example: for users with ID, LoginName, Password, LastDate,
                    // isRememberPassword and the list isRememberPassword, IsFirstExtraction,
                    // IsInstalledInvoiceExtraction, two names remain, giving two ALTER statements.
                    if (columns.Count > 0)
                    {
                        // 10000 is only the starting capacity; the builder grows as needed.
                        System.Text.StringBuilder sql = new System.Text.StringBuilder(10000);
                        foreach (var column in columns)
                        {
                            // SQLite's ALTER TABLE adds one column per statement, so one statement
                            // per name is appended to a single batch.
                            sql.Append("ALTER TABLE " + QuoteIdentifier(table) + " ADD COLUMN " + QuoteIdentifier(column) + " TEXT NULL;");
                        }

                        // A second connection, opened only when at least one column is missing.
                        using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                        {
                            conn.Open();

                            SQLiteTransaction trans = conn.BeginTransaction();
                            // The whole batch shares one transaction. If any ALTER fails, the
                            // rollback undoes the others too and result goes back to -1.
                            using (SQLiteCommand comm = new SQLiteCommand(sql.ToString(), conn))
                            {
                                try
                                {
                                    result = comm.ExecuteNonQuery();
                                    trans.Commit();
                                }
                                catch (SQLiteException ex)
                                {
                                    trans.Rollback();
                                    result = -1;
                                    DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteNonQuery," + ex.Message);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors other than SQLite ones, such as a failed file creation, are logged under
                // the same ExecuteQuery tag, and result is returned as it stands.
                DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteQuery," + ex.Message);
            }


            return result;
        }

        /// <summary>
        /// 执行非查询类型的SQL语句。
        /// </summary>
        /// <param name="sql">待执行的SQL语句</param>
        /// <returns>DML操作：成功了返回操作的影响行数，失败了返回-1；DDL操作：成功了返回0，失败了返回-1。</returns>
        public static int ExecuteNonQuery(string sql)
        {
            // -1 when the statement fails. The transaction covers the whole text, so a
            // multi-statement batch is applied entirely or not at all.
            int result = -1;

            //设置连接方式
            SetConnectionString();
            //判断数据库文件是否存在，不存在则创建
            if (!File.Exists(localFolderPath + DataBase))
            {
                SQLiteConnection.CreateFile(localFolderPath + DataBase);
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                // Open and BeginTransaction sit outside the try, so their errors reach the caller
                // instead of becoming -1.
                conn.Open();

                SQLiteTransaction trans = conn.BeginTransaction();
                using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                {
                    try
                    {
                        result = comm.ExecuteNonQuery();
                        trans.Commit();
                    }
                    catch (SQLiteException ex)
                    {
                        trans.Rollback();
                        result = -1;
                        DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteNonQuery," + ex.Message);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 执行非查询类型的sql语句。
        /// </summary>
        /// <param name="sql">待执行的SQL语句</param>
        /// <param name="paras">参数</param>
        /// <returns>DML操作：成功了返回操作的影响行数，失败了返回-1；DDL操作：成功了返回0，失败了返回-1。</returns>
        public static int ExecuteNonQuery(string sql, SQLiteParameter[] paras)
        {
            int result = -1;

            //设置连接方式
            SetConnectionString();
            //判断数据库文件是否存在，不存在则创建
            if (!File.Exists(localFolderPath + DataBase))
            {
                SQLiteConnection.CreateFile(localFolderPath + DataBase);
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();

                SQLiteTransaction trans = conn.BeginTransaction();
                using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                {
                    // The parameters are added as given; their names must match the @ placeholders
                    // in sql.
                    comm.Parameters.AddRange(paras);

                    try
                    {
                        result = comm.ExecuteNonQuery();
                        trans.Commit();
                    }
                    catch (SQLiteException ex)
                    {
                        trans.Rollback();
                        result = -1;
                        DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteNonQuery," + ex.Message);                    
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 执行查询类型的SQL语句。
        /// </summary>
        /// <param name="sql">待执行的SQL语句</param>
        /// <returns>返回数据表格</returns>
        public static DataTable ExecuteQuery(string sql)
        {
            // Returned even after a failed query has disposed it, so callers get a non-null
            // DataTable either way and cannot tell failure from no rows by a null check.
            DataTable dt = new DataTable();

            //设置连接方式
            SetConnectionString();
            //判断数据库文件是否存在，不存在则创建
            if (!File.Exists(localFolderPath + DataBase))
            {
                SQLiteConnection.CreateFile(localFolderPath + DataBase);
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();

                SQLiteTransaction trans = conn.BeginTransaction();
                using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                {
                    try
                    {
                        using (SQLiteDataReader reader = comm.ExecuteReader())
                        {
                            dt.Load(reader);
                            trans.Commit();
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        dt.Dispose();
                        trans.Rollback();
                        DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteQuery," + ex.Message);
                    }
                }
            }

            return dt;
        }
        /// <summary>
        /// 执行查询方法，返回相应对象类型数据
        /// </summary>
        /// <typeparam name="T">泛型对象</typeparam>
        /// <param name="sql">待执行的SQL语句</param>
        /// <returns>返回相应对象类型数据</returns>
        public static List<T> ExecuteQuery<T>(string sql) 
        {
            // Unlike the other query methods, this one catches every exception, including open
            // errors. It logs the exception with its stack trace and returns an empty list.
            try
            {
                DataTable dt = new DataTable();
                //设置连接方式
                SetConnectionString();
                //判断数据库文件是否存在，不存在则创建
                if (!File.Exists(localFolderPath + DataBase))
                {
                    SQLiteConnection.CreateFile(localFolderPath + DataBase);
                }
                using (SQLiteConnection conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    SQLiteTransaction trans = conn.BeginTransaction();
                    using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                    {
                        // Text is already the default CommandType, so this line only states it.
                        comm.CommandType = CommandType.Text;
                        using (SQLiteDataReader reader = comm.ExecuteReader())
                        {
                            dt.Load(reader);
                        }
                    }
                }
                // A table with no rows gives null from DataConverter, not an empty list.
                return DataConverter.ConvertToList<T>(dt);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                return new List<T>();
            }
        }

        /// <summary>
        /// 执行查询类型的sql语句。
        /// </summary>
        /// <param name="sql">待执行的SQL语句</param>
        /// <param name="paras">参数</param>
        /// <returns>返回数据表格</returns>
        public static DataTable ExecuteQuery(string sql, SQLiteParameter[] paras)
        {
            DataTable dt = new DataTable();

            //设置连接方式
            SetConnectionString();
            //判断数据库文件是否存在，不存在则创建
            if (!File.Exists(localFolderPath + DataBase))
            {
                SQLiteConnection.CreateFile(localFolderPath + DataBase);
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();

                SQLiteTransaction trans = conn.BeginTransaction();
                using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                {
                    // Same steps as ExecuteQuery(string), with the parameters bound before the
                    // reader runs; on failure the disposed table is still returned.
                    comm.Parameters.AddRange(paras);

                    try
                    {
                        using (SQLiteDataReader reader = comm.ExecuteReader())
                        {
                            dt.Load(reader);
                            trans.Commit();
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        dt.Dispose();
                        trans.Rollback();
                        DalmeVel.Utilities.Logger.WriteLog(LogLevel.Error, LogFormat + "ExecuteQuery," + ex.Message);
                    }
                }
            }

            return dt;
        }
        #endregion
    }
}
