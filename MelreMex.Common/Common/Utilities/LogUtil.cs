/*
 * Writes every message to the local log. When asked, it also sends an upload request whose payload
 * is the serialized extraction error for extraction-error codes and an empty string in all other
 * cases.
 */
using DalmeVel.Services;
using DalmeVel.Utilities;
using Common.Model;

namespace Common.Utilities
{
    public class LogUtil
    {
        /// <summary>
        /// The local write happens before any upload step.
        /// </summary>
        public static void WriteLog(LogLevel logLevel, string message, bool isNeedUpload = false, LogRecordTypeCode logRecordTypeCode = null, ExtractionInvoiceErrorInfo errorInfo = null)
        {
            Logger.WriteLog(logLevel, message);
            if (isNeedUpload)
            {
                LogRecordService service = new LogRecordService();
                string errorData = string.Empty;
                // When the code is not the extraction error code, or errorInfo is null, the
                // payload sent is an empty string.
                if (logRecordTypeCode == LogRecordTypeCode.InvoiveExtractionErrorCode && errorInfo != null)
                {
                    // Changes the caller's errorInfo object by setting its message before
                    // serializing it.
                    errorInfo.message = message;
                    errorData = JsonSerializer.Serialize(errorInfo);
                }
                // A new service instance and handler subscription are created for every uploaded
                // message.
                service.IsInsertLogRecordSuccess += Service_IsInsertLogRecordSuccess;
                service.InsertLogRecordRequest(logRecordTypeCode, errorData);
            }
        }
        /// <summary>
        /// Reads the upload result and does nothing with it, so an upload failure has no effect on
        /// the caller.
        /// </summary>
        static void Service_IsInsertLogRecordSuccess(object sender, ServiceEventArgs<bool> e)
        {
            var datas = e.Result;
        }
    }
}
