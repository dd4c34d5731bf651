namespace SelbeVan.Utils
{
    /// <summary>
    /// 日志工具：与MelreMex.Common的Common.Utilities.LogUtli是同一个写日志功能，
    /// WriteLog(logLevel, message, isNeedUpload, logRecordTypeCode, errorInfo)由LogUtli提供
    /// （本地写日志，isNeedUpload为true时上传到服务器）
    /// </summary>
    public class LogsUtils : Common.Utilities.LogUtli
    {
    }
}
