/*
 * Fetches the server's version document, compares it with the local version and stores the outcome
 * in AppData. GetVersionAsync downloads AppData.ServerVersionUrl as a string. ReceiveResponse
 * parses it as XML into ResponseVersion, sets ServerVersion, VersionContent and IsForcibly, and
 * raises GetVersionCompleted with NeedUpgrade filled in. Exception failures go to
 * HandleFailureResponse, which raises WebErrorOccurred with a fixed message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using DalmeVel.Communication;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;

namespace DalmeVel.Services
{
    public class VersionService : IHttpClientDelegate
    {
        #region 定义变量
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,VersionService,";
        private const string LOG_GET_SERVER_VERSION_ASYNC_TAG = "GetVersionAsync + ";

        /// <summary>
        /// Assigned to the client in GetVersionAsync and matched in ReceiveResponse.
        /// </summary>
        private const string GET_SERVER_VERSION_ASYNC_TAG = "GetServerVersionAsync";

        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";
        #endregion

        #region 定义委托变量以及事件变量
        /// <summary>
        /// 服务错误返回事件变量
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;

        /// <summary>
        /// 获取版本信息完成事件变量
        /// </summary>
        public event EventHandler<ServiceEventArgs<ResponseVersion>> GetVersionCompleted;
        #endregion

        #region HttpClientDelegate

        /// <summary>
        /// Http请求回调函数
        /// </summary>
        /// <param name="receivedData">返回结果集</param>
        /// <param name="tagId">服务别名</param>
        /// <param name="paramId">请求参数</param>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            switch (tagId)
            {
                case GET_SERVER_VERSION_ASYNC_TAG:
                    //请求结果日志记录
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_GET_SERVER_VERSION_ASYNC_TAG + AppData.ServerVersionUrl);

                    //下载
                    var resp = XmlSerializer.Deserialize<ResponseVersion>(receivedData);
                    // A null parse result ends handling with no event of either kind.
                    if (resp != null)
                    {
                        // Any exception inside, such as a null version or content field, is logged
                        // at Error level and swallowed, so GetVersionCompleted is not raised.
                        try
                        {
                            //从webservice上面取值然后判断是否需要版本检查更新

                            AppData.ServerVersion = resp.version.Replace("v", string.Empty);
                            // Replace strips every 'v', so "v1.2.3" becomes "1.2.3". If either
                            // version is empty, AppData.ServerVersion is still updated but no
                            // event is raised.
                            if (!string.IsNullOrEmpty(AppData.ServerVersion) && !string.IsNullOrEmpty(AppData.LocalVersion))
                            {
                                // Versions are compared part by part as numbers: "1.10" is newer
                                // than "1.9".
                                resp.NeedUpgrade = IsNewerVersion(AppData.ServerVersion, AppData.LocalVersion);

                                // Normalises the Chinese full stop and the full-width semicolon to
                                // ';' before storing the text in AppData.VersionContent.
                                resp.content = resp.content.Replace("。", ";").Replace("；", ";");
                                AppData.VersionContent = resp.content;

                                if (resp.NeedUpgrade)
                                {
                                    // IsForcibly is reset only when an upgrade is needed;
                                    // otherwise it keeps whatever value it had before.
                                    AppData.IsForcibly = false;

                                    // Forcibly "0" forces the upgrade only when apiversion is also
                                    // newer than local; any other value, including null, forces
                                    // it. Example: with local 1.2 and server 1.5, apiversion 1.3
                                    // forces and apiversion 1.2 does not.
                                    if (resp.Forcibly == "0")
                                    {
                                        if (IsNewerVersion(resp.apiversion.Replace("v", string.Empty), AppData.LocalVersion))
                                        {
                                            AppData.IsForcibly = true;
                                        }
                                    }
                                    else
                                    {
                                        AppData.IsForcibly = true;
                                    }
                                }

                                if (GetVersionCompleted != null)
                                {
                                    GetVersionCompleted(this, new ServiceEventArgs<ResponseVersion>(resp));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            //错误日志记录
                            Logger.WriteLog(LogLevel.Error, e.Message + e.StackTrace);
                        }
                    }

                    break;

                // Unknown tags are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Logs the exception message, then raises the fixed message if anyone subscribes.
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            //错误日志记录
            Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + tagId + error.Message);

            //服务请求错误
            if (WebErrorOccurred != null)
            {
                WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
        }

        #endregion

        #region 接口方法

        /// <summary>
        /// 获取服务器版本信息
        /// </summary>
        public void GetVersionAsync()
        {
            HttpClientManager client = new HttpClientManager();

            client.HttpClientDelegate = this;
            client.TagId = GET_SERVER_VERSION_ASYNC_TAG;
            // A relative or malformed AppData.ServerVersionUrl makes new Uri throw before any
            // request is issued.
            client.CreateHttpClientForResponse(new Uri(AppData.ServerVersionUrl), HttpClientOperation.DownloadStringAsync, null, null, null, false);
        }

        #endregion

        /// <summary>
        /// True when version is newer than localVersion, part by part as numbers ("1.10.0" is newer
        /// than "1.9.0"). Text that isn't a version number, such as the "0" written when no local
        /// version is known, is compared as text.
        /// </summary>
        public static bool IsNewerVersion(string version, string localVersion)
        {
            Version server, local;
            // Version.TryParse needs at least major.minor, so "1" or "0" fails to parse and falls
            // through to the text comparison.
            if (Version.TryParse(version, out server) && Version.TryParse(localVersion, out local))
            {
                // Undefined parts rank below zero, so "1.2.0" counts as newer than "1.2".
                return server > local;
            }
            // Culture-sensitive text comparison, character by character: "1.2" against "0" returns
            // true, but "10" against "9" returns false.
            return version.CompareTo(localVersion) > 0;
        }
    }
}
