/*
 * Persists users in the Users table through SQLiteHelper. Reads map columns by position (0 ID, 1
 * LoginName, 2 Password, 3 LastDate, 4 to 6 flag strings), so the table's column order must match
 * this layout. Writes bind named parameters and report success only when exactly one row was
 * affected. LoginName is the key for lookup, update and delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DalmeVel.Models;
using System.Data.SQLite;
using DalmeVel.Utilities;


namespace Repositories.Sqlite
{
    class UserStorage : IUserStorage
    {
        private const string LogFormat = "Repositories.Sqlite,UserStorage,";

        #region IUserStorage 成员

        /// <summary>
        /// 获取所有用户
        /// </summary>
        /// <returns></returns>
        public List<User> GetAllUsers()
        {
            List<User> users = new List<User>();
            // Rows come back with the most recent LastDate first, so the returned list keeps that
            // order.
            string sql = "SELECT * FROM Users order by LastDate desc";
            DataTable dt = SQLiteHelper.ExecuteQuery(sql);
            User user;
            // An empty table yields an empty list, never null.
            foreach (DataRow row in dt.Rows)
            {
                user = new User();
                user.ID = row[0].ToString().Trim();
                user.LoginName = row[1].ToString().Trim();
                // Password is not trimmed here, unlike in GetUserByLoginName, so surrounding
                // whitespace is kept in this list.
                user.Password = row[2].ToString();
                // Convert.ToDateTime throws on a DBNull or unparseable LastDate, which aborts the
                // whole listing.
                user.LastDate = Convert.ToDateTime(row[3]);
                user.IsRememberPassword = row[4].GetDefaultString(string.Empty).Trim();
                user.IsFirstExtraction = row[5].GetDefaultString(string.Empty).Trim();
                // This flag is given "0" as its fallback, while the other two flags fall back to
                // an empty string.
                user.IsInstalledInvoiceExtraction = row[6].GetDefaultString("0").Trim();

                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// 根据LoginName获取用户
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public User GetUserByLoginName(string loginName)
        {
            // Stays null when no row matches, so callers must check the result for null.
            User user = null;
            string sql = "SELECT * FROM Users WHERE LoginName = @LoginName";
            SQLiteParameter para = new SQLiteParameter("@LoginName", loginName);
            DataTable dt = SQLiteHelper.ExecuteQuery(sql, new SQLiteParameter[] { para });
            // If several rows share the login name, each one overwrites the previous user, so the
            // last row read is returned.
            foreach (DataRow row in dt.Rows)
            {
                user = new User();
                user.ID = row[0].GetDefaultString(string.Empty).Trim();
                user.LoginName = row[1].GetDefaultString(string.Empty).Trim();
                user.Password = row[2].GetDefaultString(string.Empty).Trim();
                user.LastDate = Convert.ToDateTime(row[3]);
                user.IsRememberPassword = row[4].GetDefaultString(string.Empty).Trim();
                user.IsFirstExtraction = row[5].GetDefaultString(string.Empty).Trim();
                user.IsInstalledInvoiceExtraction = row[6].GetDefaultString("0").Trim();
            }

            return user;
        }

        /// <summary>
        /// 创建用户
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool Create(User user)
        {
            bool result = false;
            // The insert names no columns, so values bind by position and Users must have exactly
            // these seven columns in this order.
            string sql = "INSERT INTO Users VALUES(@ID, @LoginName, @Password, @lastDate,@IsRememberPassword,@IsFirstExtraction,@IsInstalledInvoiceExtraction)";
            SQLiteParameter[] paras = new SQLiteParameter[]
            {
                new SQLiteParameter("@ID", user.ID),
                new SQLiteParameter("@LoginName", user.LoginName),
                new SQLiteParameter("@Password", user.Password),
                new SQLiteParameter("@lastDate", user.LastDate),
                new SQLiteParameter("@IsRememberPassword", user.IsRememberPassword),
                new SQLiteParameter("@IsFirstExtraction", user.IsFirstExtraction),
                new SQLiteParameter("@IsInstalledInvoiceExtraction", user.IsInstalledInvoiceExtraction),
            };
            int res = SQLiteHelper.ExecuteNonQuery(sql, paras);
            // Success means exactly one row was inserted; any other count returns false.
            if (1 == res)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 更新用户
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool Update(User user)
        {
            bool result = false;
            // LoginName is both the match and the value written back, so a login name cannot be
            // changed here; IsFirstExtraction and IsInstalledInvoiceExtraction are left untouched.
            string sql = "UPDATE Users SET LoginName = @LoginName, Password = @Password,IsRememberPassword=@IsRememberPassword,LastDate=@LastDate WHERE LoginName = @LoginName";
            SQLiteParameter[] paras = new SQLiteParameter[]
            {
                new SQLiteParameter("@LoginName", user.LoginName),
                new SQLiteParameter("@Password", user.Password),
                new SQLiteParameter("@IsRememberPassword", user.IsRememberPassword),
                new SQLiteParameter("@LastDate", DateTime.Now)
            };
            int res = SQLiteHelper.ExecuteNonQuery(sql, paras);
            // A missing user gives 0 and returns false; if several rows share the login name, all
            // are updated yet the result is still false.
            if (1 == res)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public bool Delete(string loginName)
        {
            bool result = false;
            string sql = "DELETE FROM Users WHERE LoginName = @LoginName";
            SQLiteParameter[] paras = new SQLiteParameter[]
            {
                new SQLiteParameter("@LoginName", loginName),
            };
            int res = SQLiteHelper.ExecuteNonQuery(sql, paras);
            // Returns false when no user has this login name, or when more than one matching row
            // was removed.
            if (1 == res)
            {
                result = true;
            }

            return result;
        }


        #endregion
    }
}
