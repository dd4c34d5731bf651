using Common.Model;
using DalmeVel.Services;
using DalmeVel.Utilities;
using SelbeVan.Models;

namespace SelbeVan.Utils
{
    /// <summary>
    /// 日志工具：本地写日志，isNeedUpload为true时通过LogRecordService上传日志记录。
    /// 记录内容：崩溃（ApplicationCrashCode）为CrashInfo（崩溃信息、客户端版本）的JSON；
    /// 发票提取错误（InvoiveExtractionErrorCode）由LogUtil上传errorInfo的JSON；未指定类型时按内部错误（InnerErrorCode）上传日志信息。
    /// </summary>
    public class LogsUtils
    {
        public static void WriteLog(LogLevel logLevel, string message, bool isNeedUpload = false, LogRecordTypeCode logRecordTypeCode = null, ExtractionInvoiceErrorInfo errorInfo = null)
        {
            // 发票提取错误与MelreMex的记录相同
            if (logRecordTypeCode == LogRecordTypeCode.InvoiveExtractionErrorCode)
            {
                Common.Utilities.LogUtil.WriteLog(logLevel, message, isNeedUpload, logRecordTypeCode, errorInfo);
                return;
            }
            Logger.WriteLog(logLevel, message);
            if (!isNeedUpload)
            {
                return;
            }
            string content = message;
            if (logRecordTypeCode == LogRecordTypeCode.ApplicationCrashCode)
            {
                content = JsonSerializer.Serialize(new CrashInfo { crash = message, appversion = SystemInfoManager.systemInfo.LocalVersion });
            }
            new LogRecordService().InsertLogRecordRequest(logRecordTypeCode ?? LogRecordTypeCode.InnerErrorCode, content);
        }
    }
}
