/*
 * Reads and updates rows of the users table through SQLiteHelper. GetLastUser returns the most
 * recently active user. The two update methods set one per-user flag each and report whether any
 * row changed.
 */
using System.Data;
using System.Data.SQLite;
using MelreMex.Model;
using System;
using System.Linq;
using System.Text;

namespace MelreMex.Sqlite
{
    /// <summary>
    /// SQLite用户仓储类
    /// </summary>
    class UserStorage : IUserStorage
    {
        /// <summary>
        /// 获取最后一个用户
        /// </summary>
        /// <returns></returns>
        public UserInfo GetLastUser()
        {
            // When the query returns no rows, this object is returned with every field null, never
            // a null reference.
            UserInfo model = new UserInfo();
            // At most one row is returned, and its columns are read by position, so the select
            // list order must match the assignments below.
            DataTable dt = SQLiteHelper.ExecuteQuery("select LoginName, Password,LastDate,IsFirstExtraction,IsInstalledInvoiceExtraction from users order by LastDate desc limit 0,1");
            foreach (DataRow dr in dt.Rows)
            {
                model.LoginName = dr[0].ToString().Trim();
                model.Password = dr[1].ToString().Trim();
                model.LastDate = dr[2].ToString().Trim();
                model.IsFirstExtraction = dr[3].ToString().Trim();
                model.IsInstalledInvoiceExtraction = dr[4].ToString().Trim();
            }
            return model;
        }

        /// <summary>
        /// 更改首次提取结算标志
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool UpdateFirstExtractionFlag(string userName)
        {
            StringBuilder sql = new StringBuilder();
            // LoginName is bound as a parameter. A null userName becomes an empty string, which
            // matches only rows with an empty LoginName.
            sql.Append("update users set IsFirstExtraction='0' where LoginName = @LoginName;");
            SQLiteParameter[] paras = { new SQLiteParameter("@LoginName", userName ?? string.Empty) };
            // True only when at least one row changed. A missing user (0), a missing file or a SQL
            // error (both -1) all give false.
            return SQLiteHelper.ExecuteNonQuery(sql.ToString(), paras) > 0;
        }

        /// <summary>
        /// 更改软件安装标志
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool UpdateInstallationFlag(string userName)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("update users set IsInstalledInvoiceExtraction='1' where LoginName = @LoginName;");
            SQLiteParameter[] paras = { new SQLiteParameter("@LoginName", userName ?? string.Empty) };
            // Same result rule as UpdateFirstExtractionFlag: false for no match, a missing file or
            // a failed statement.
            return SQLiteHelper.ExecuteNonQuery(sql.ToString(), paras) > 0;
        }
    }
}
