/*
 * Passes caller-supplied SQL straight to SQLiteHelper, with or without parameters, and returns its
 * results unchanged. ExecuteNonQuery returns -1 when SQLite rejects the statement, and
 * ExecuteQuery returns a non-null DataTable even when the query fails.
 */
using DalmeVel.Utilities;
using System.Data;
using System.Data.SQLite;

namespace Repositories.Sqlite
{
    internal class CommonOperatingStorage : ICommonOperatingStorage
    {
        public int ExecuteNonQuery(string sql)
        {
            return SQLiteHelper.ExecuteNonQuery(sql);
        }

        public int ExecuteNonQuery(string sql, SQLiteParameter[] paras)
        {
            return SQLiteHelper.ExecuteNonQuery(sql, paras);
        }

        public DataTable ExecuteQuery(string sql)
        {
            return SQLiteHelper.ExecuteQuery(sql);
        }

        public DataTable ExecuteQuery(string sql, SQLiteParameter[] paras)
        {
            return SQLiteHelper.ExecuteQuery(sql, paras);
        }
    }
}
