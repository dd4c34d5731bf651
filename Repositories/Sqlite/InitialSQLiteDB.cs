/*
 * Creates the local tables and adds missing columns, but only once the database key has been set.
 * The core CREATE TABLE IF NOT EXISTS scripts and any script from the loaded plugin run as one
 * batch. Then each column list goes through SQLiteHelper.CheckDataTableColumn: first the plugin's
 * list per table, then the fixed extras for users. That method adds only the names the table
 * lacks, as TEXT NULL columns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Repositories.Sqlite
{
    /// <summary>
    /// 初始化本地数据库
    /// </summary>
    class InitialSQLiteDB
    {
        #region const variables

        /// <summary>
        /// 创建用户表格的命令语句
        /// </summary>
        private const string USERS_CREATE_SCRIPT = "CREATE TABLE IF NOT EXISTS 'users' ('ID' TEXT, 'LoginName' TEXT PRIMARY KEY  NOT NULL, 'Password' TEXT, 'LastDate' DATETIME);";


        /// <summary>
        /// 创建客户表的命令语句
        /// </summary>
        private const string CUSTOMERS_CREATE_SCRIPT = "CREATE TABLE IF NOT EXISTS 'customers' ([id] TEXT PRIMARY KEY NOT NULL,[name] TEXT,[gsswdjNo] TEXT,[ExistInLocal] BOOL,[IsApplyByNetwork] TEXT,[BeginDataState] TEXT,[InInvoiceState] TEXT,[OutInvoiceState] TEXT,[DeclarationState] TEXT,[TaxDate] TEXT,[Code] TEXT,[CustomerState] TEXT);";

        /// <summary>
        /// 创建报表申报状态的命令语句
        /// </summary>
        private const string BBSBSTATE_CREATE_SCRIPT = "CREATE TABLE IF NOT EXISTS 'bbSbState' ('taxpayerID' TEXT, 'bbCode' TEXT, 'taxPeriod' TEXT, 'sbState' TEXT);";

        /// <summary>
        /// 创建日志记录表的命令语句
        /// </summary>
        private const string LOGRECORD_CREATE_SCRIPT = @"CREATE TABLE IF NOT EXISTS 'logrecord' ('seq' TEXT,'logType' TEXT,'logTime' TEXT,'content' TEXT);";
        #endregion



        /// <summary>
        /// 初始化本地数据表格
        /// </summary>
        public static void InitialTables()
        {
            // When ChangePassword returns false, nothing is created or checked, and the failure is
            // recorded only in the log.
            if (SQLiteHelper.ChangePassword())
            {
                StringBuilder sb = new StringBuilder();
                Dictionary<string, List<string>> checkColumnExists = new Dictionary<string, List<string>>();

                sb.Append(USERS_CREATE_SCRIPT);
                sb.Append(CUSTOMERS_CREATE_SCRIPT);
                sb.Append(BBSBSTATE_CREATE_SCRIPT);
                sb.Append(LOGRECORD_CREATE_SCRIPT);

                // Manager is null when no loaded assembly provided the interface; then only the
                // four core tables are created.
                if (RepositoriesManager.Manager != null)
                {
                    // Appended after the core scripts, each of which ends with a semicolon, so the
                    // plugin text starts as its own statement. ToString is used, so any object
                    // whose text is SQL works here.
                    sb.Append(RepositoriesManager.Manager.CreateSQLiteBase.ToString());
                    checkColumnExists = RepositoriesManager.Manager.CheckColumnExists;
                }

                //检测表并创建
                SQLiteHelper.ExecuteNonQuery(sb.ToString());
                //检测插件对象字段是否需要增加
                if (checkColumnExists != null && checkColumnExists.Count > 0)
                {
                    foreach (KeyValuePair<string, List<string>> item in checkColumnExists)
                    {
                        // Each key is a table name and each value the columns that table should
                        // have. The list is edited in place and ends up holding only the names
                        // that were missing.
                        SQLiteHelper.CheckDataTableColumn(item.Key, item.Value);
                    }
                }

                //检测是否存在本地字段
                List<string> userColumns = new List<string>() { "isRememberPassword","IsFirstExtraction","IsInstalledInvoiceExtraction"};
                // Runs after the batch, so users exists by now. Each listed name missing from it
                // is added as a TEXT NULL column.
                SQLiteHelper.CheckDataTableColumn("users", userColumns);

            }
        }
    }
}
