/*
 * Contract for running raw SQL, optionally with SQLite parameters: non-queries return an int,
 * queries return a DataTable.
 */
using System.Data;

namespace Repositories
{
	public interface ICommonOperatingStorage
	{
		int ExecuteNonQuery(string sql);
        int ExecuteNonQuery(string sql, System.Data.SQLite.SQLiteParameter[] paras);
        DataTable ExecuteQuery(string sql);
        DataTable ExecuteQuery(string sql, System.Data.SQLite.SQLiteParameter[] paras);
	}
}
