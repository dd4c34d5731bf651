/*
 * Gives static access to one password-protected SQLite file, Obnelix.db, in the program folder.
 * Each call opens a fresh connection, runs one statement inside a transaction, commits or rolls
 * back, and disposes the connection. OpenDB and both ExecuteNonQuery overloads rebuild
 * connectionString before use. The ExecuteQuery overloads use whatever value is already set, so
 * one of the other methods must have run first. Handling of a missing file differs by method.
 * OpenDB and ExecuteQuery(sql) create an empty file. ExecuteNonQuery and ExecuteQuery(sql, paras)
 * return -1 or an empty table instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Diagnostics;

namespace MelreMex.Sqlite
{
    /// <summary>
    /// SQLite操作助手
    /// </summary>
    public static class SQLiteHelper
    {
        /// <summary>
        /// The program's folder, the folder that |DataDirectory| in the connection string names, so
        /// the file checks agree with the database actually opened.
        /// </summary>
        private static string localFolderPath = AppDomain.CurrentDomain.BaseDirectory + "\\";
        /// <summary>
        /// Joined both to localFolderPath for the existence checks and to |DataDirectory| in the
        /// connection string, so both refer to the same file.
        /// </summary>
        private const string DataBase = "Obnelix.db";
        /// <summary>
        /// Must be set before SetConnectionString runs, because its value is copied into the
        /// Password part of the string.
        /// </summary>
        private static string sqlitepassword;
        /// <summary>
        /// 连接字符串
        /// </summary>
        public static string connectionString;

        /// <summary>
        /// 设置链接字符串
        /// </summary>
        private static void SetConnectionString()
        {
            // Pooling lets the open-and-close on every call reuse connections. FailIfMissing=false
            // lets opening a missing file create it rather than fail.
            connectionString = "Data Source=" + "|DataDirectory|\\"+DataBase + ";" + "Version=3;Pooling=true;FailIfMissing=false;" + "Password=" + sqlitepassword;
        }

        /// <summary>
        /// 打开数据库
        /// </summary>
        /// <returns></returns>
        public static bool OpenDB()
        {
            bool isOpened = false;
            // The same derivation runs in every rebuilding method, so each connection uses the
            // same password.
            sqlitepassword = Util.MD5Encrypt16("SQLITE_PASSWORD_PLACEHOLDER", new UTF8Encoding());
            SetConnectionString();
            if (!File.Exists(localFolderPath + DataBase))
            {
                SQLiteConnection.CreateFile(localFolderPath + DataBase);
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                try
                {
                    // Only SQLiteException is caught and turned into false; any other exception
                    // type reaches the caller.
                    conn.Open();
                    isOpened = true;
                }
                catch (SQLiteException e)
                {
                    Util.WriteLog(e.Message + e.StackTrace);
                    isOpened = false;
                }
            }
            return isOpened;
        }

        /// <summary>
        /// 执行SQLite语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>执行结果</returns>
        public static int ExecuteNonQuery(string sql)
        {
            // Stays -1 when the file is missing or the statement fails. Otherwise it becomes the
            // affected-row count.
            int result = -1;
            sqlitepassword = Util.MD5Encrypt16("SQLITE_PASSWORD_PLACEHOLDER", new UTF8Encoding());
            SetConnectionString();

            //如果数据库不存在，直接返回
            if (!File.Exists(localFolderPath + DataBase))
            {
                return result;
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                // Opening is outside the try, so a failure to open throws to the caller instead of
                // returning -1.
                conn.Open();
                SQLiteTransaction tran = conn.BeginTransaction();
                try
                {
                    using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                    {
                        // Returns the number of rows changed. For example, an update that matches
                        // one user returns 1, which UserStorage treats as success.
                        result = comm.ExecuteNonQuery();
                        tran.Commit();
                    }
                }
                catch (SQLiteException e)
                {
                    // The statement's changes are undone, and the caller sees -1 rather than an
                    // exception.
                    tran.Rollback();
                    result = -1;
                    Util.WriteLog(e.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// 执行SQLite语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="paras">参数集</param>
        /// <returns>执行结果</returns>
        public static int ExecuteNonQuery(string sql, SQLiteParameter[] paras)
        {
            int result = -1;
            sqlitepassword = Util.MD5Encrypt16("SQLITE_PASSWORD_PLACEHOLDER", new UTF8Encoding());
            SetConnectionString();

            //如果数据库不存在，直接返回
            if (!File.Exists(localFolderPath + DataBase))
            {
                return result;
            }
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                SQLiteTransaction tran = conn.BeginTransaction();
                try
                {
                    using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                    {
                        // Values are bound as parameters, not spliced into the SQL text.
                        comm.Parameters.AddRange(paras);
                        result = comm.ExecuteNonQuery();
                        tran.Commit();
                    }
                }
                catch (SQLiteException e)
                {
                    tran.Rollback();
                    result = -1;                    
                    Util.WriteLog(e.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>执行结果</returns>
        public static DataTable ExecuteQuery(string sql)
        {
            DataTable dt = new DataTable();

            // Unlike the parameterised overload, this one creates an empty database file when it
            // is missing and then queries it.
            if (!File.Exists(localFolderPath + DataBase))
            {
                SQLiteConnection.CreateFile(localFolderPath + DataBase);
            }
            // Uses connectionString as last set by OpenDB or ExecuteNonQuery; this method does not
            // rebuild it.
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                SQLiteTransaction tran = conn.BeginTransaction();
                try
                {
                    using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                    {
                        using (SQLiteDataReader sdr = comm.ExecuteReader())
                        {
                            // Load reads every row into the table before the commit, so the reader
                            // can be closed afterwards.
                            dt.Load(sdr);
                            tran.Commit();
                        }
                    }
                }
                catch (SQLiteException e)
                {
                    // On a SQL error the disposed table is still returned, so callers see it with
                    // no rows rather than a null; the error is logged.
                    dt.Dispose();
                    tran.Rollback();
                    Util.WriteLog(e.Message);
                }
            }
            return dt;
        }

        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="paras">参数集</param>
        /// <returns>执行结果</returns>
        public static DataTable ExecuteQuery(string sql, SQLiteParameter[] paras)
        {
            DataTable dt = new DataTable();

            //如果数据库不存在，直接返回
            if (!File.Exists(localFolderPath + DataBase))
            {
                // A missing file yields an empty table, so callers see no rows rather than an
                // error.
                return dt;
            }

            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                SQLiteTransaction tran = conn.BeginTransaction();
                try
                {
                    using (SQLiteCommand comm = new SQLiteCommand(sql, conn))
                    {
                        comm.Parameters.AddRange(paras);
                        using (SQLiteDataReader sdr = comm.ExecuteReader())
                        {
                            dt.Load(sdr);
                            tran.Commit();
                        }
                    }
                }
                catch (SQLiteException e)
                {
                    // As in the overload above, the disposed table is still returned on a SQL
                    // error.
                    dt.Dispose();
                    tran.Rollback();
                    Util.WriteLog(e.Message);
                }
            }
            return dt;
        }
    }
}
