/*
 * Stores log entries in the logrecord table. It inserts one row by position, clears the table, and
 * reads all rows back as LogRecord objects through DataConverter's attribute mapping.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using DalmeVel.Models;

namespace Repositories.Sqlite
{
    /// <summary>
    /// 日志记录存储仓储Sqlite实现
    /// </summary>
    public class LogRecordStorage : ILogRecordStorage
    {
        public bool CreateLogRecord(LogRecord logRecord)
        {
            //变量
            string sql = "insert into logrecord values (@seq,@logType,@logTime,@content)";
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@seq",logRecord.seq),
                                                                    new SQLiteParameter("@logType",logRecord.logType),
                                                                    new SQLiteParameter("@logTime",logRecord.logTime),
                                                                    new SQLiteParameter("@content",logRecord.content)
            };

            int result = SQLiteHelper.ExecuteNonQuery(sql, parameters);
            // True only when exactly one row was inserted. A rejected insert gives -1 and so
            // false.
            return result == 1;
        }

        public bool DeleteLogRecord()
        {
            string sql = "delete from logrecord";
            int result = SQLiteHelper.ExecuteNonQuery(sql);
            // False both on error (-1) and when the table was already empty (0 rows deleted).
            return result>0;
        }

        public List<LogRecord> GetAllLogRecords()
        {
            string sql = "select * from logrecord";
            // Each column fills the LogRecord property whose DataFieldAttribute names it. See
            // ExecuteQuery<T> for the null and empty-list cases.
            return SQLiteHelper.ExecuteQuery<LogRecord>(sql);
        }
    }
}
