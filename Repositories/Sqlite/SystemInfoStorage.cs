/*
 * Stores system information in the systeminfo table through SQLiteHelper. Reading maps the
 * IsUploadSystemInfo column into SystemInfo objects and keeps the first one. Creating inserts one
 * row, and deleting clears the table. Writes report success as a bool taken from the affected-row
 * count.
 */
using DalmeVel.Models;

namespace Repositories.Sqlite
{
    partial class SystemInfoStorage : ISystemInfoStorage
    {
        /// <summary>
        /// 获取系统信息
        /// </summary>
        /// <returns></returns>
        public SystemInfo GetSystemInfo()
        {
            string sql = "select IsUploadSystemInfo from systeminfo";
            var result = SQLiteHelper.ExecuteQuery<SystemInfo>(sql);
            // When the helper returns null or no rows, a fresh SystemInfo is returned instead of
            // null, so callers need no null check.
            if(result != null && result.Count > 0)
            {
                return result[0];
            }

            return new SystemInfo();
        }

        /// <summary>
        /// 创建系统信息
        /// </summary>
        /// <param name="systemInfo"></param>
        /// <returns></returns>
        public bool Create(SystemInfo systemInfo)
        {
            // The insert names no columns, so systeminfo must have exactly one column for this
            // single value to bind.
            string sql = "insert into systeminfo values(@IsUploadSystemInfo)";
            var par =  new System.Data.SQLite.SQLiteParameter[]{
                new System.Data.SQLite.SQLiteParameter{ ParameterName = "@IsUploadSystemInfo", Value = systemInfo.IsUploadSystemInfo},
            };

            int result = SQLiteHelper.ExecuteNonQuery(sql, par);

            return result > 0;
        }

        /// <summary>
        /// 删除系统信息
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            string sql = "delete from systeminfo";

            // Every row is removed; the result is false when the table was already empty.
            int result = SQLiteHelper.ExecuteNonQuery(sql);

            return result > 0;
        }
    }
}
