using System.Collections.Generic;
using DalmeVel.Models;

namespace Repositories
{
    /// <summary>
    /// 日志记录表 的存取接口
    /// </summary>
    public interface ILogRecordStorage
    {
        /// <summary>
        /// 创建日志记录
        /// </summary>
        /// <param name="logRecord"></param>
        /// <returns></returns>
        bool CreateLogRecord(LogRecord logRecord);

        /// <summary>
        /// 删除日志记录
        /// </summary>
        /// <returns></returns>
        bool DeleteLogRecord();

        /// <summary>
        /// 获取所有的日志记录
        /// </summary>
        /// <returns></returns>
        List<LogRecord> GetAllLogRecords();
    }
}
