/*
 * Marks the stored system information as uploaded by setting IsUploadSystemInfo on every row of
 * systeminfo, since the statement has no condition; it returns true when at least one row changed.
 */
namespace Repositories.Sqlite
{
    partial class SystemInfoStorage
    {
        /// <summary>
        /// 更新系统信息：记为已上传
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            string sql = "update systeminfo set IsUploadSystemInfo = @IsUploadSystemInfo";
            var par = new System.Data.SQLite.SQLiteParameter[]{
                new System.Data.SQLite.SQLiteParameter{ ParameterName = "@IsUploadSystemInfo", Value = true},
            };

            return SQLiteHelper.ExecuteNonQuery(sql, par) > 0;
        }
    }
}
