/*
 * Looks up IP information from two external HTTP services and reports results to subscribers
 * through events instead of return values. Each public method creates a WebClient, attaches a
 * completion handler and starts an asynchronous download, then returns at once; the handler later
 * parses the response and raises the matching event. Nothing is raised when parsing yields
 * nothing, when the transfer fails, or when no one is subscribed, so subscribers must not wait for
 * a callback in every case. Failures go through UploadErrorLog, which wraps the text in a
 * ResponseBase and sends it through LogRecordService.
 */
using System;
using System.Net;
using DalmeVel.Models;
using DalmeVel.Utilities;
using DalmeVel.Services.Models;
using System.Text.RegularExpressions;

namespace DalmeVel.Services
{
    /// <summary>
    /// Events are per instance, so handlers must be attached to the same instance before its lookup
    /// method is called.
    /// </summary>
    public class IpInfosApiService
    {
        //日志操作的标记
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,IpInfosApiService,";

        /// <summary>
        /// The second endpoint ends in a query parameter, and the lookup methods append the IP text
        /// to it as-is.
        /// </summary>
        private const string getIpAddressUrl = "https://freegeoip.net/xml/";
        private const string getIpAddressUrlFromTb = "http://ip.taobao.com/service/getIpInfo.php?ip=";

        /// <summary>
        /// Chooses how AsyncGetTbIpInfos delivers its result, and therefore which of its two events
        /// can fire.
        /// </summary>
        public enum ReturnType
        {
            JSON,
            MODEL
        }

        /// <summary>
        /// Raised only after a successful transfer that produced a non-null IpInfo.
        /// </summary>
        public event EventHandler<ServiceEventArgs<IpInfo>> AsyncGetIpInfosCompleted;

        public event EventHandler<ServiceEventArgs<TbIpInfo>> AsyncGetTbIpInfosByModelCompleted;
        /// <summary>
        /// Carries the response text after null replacement and Regex.Unescape, not the raw body.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> AsyncGetTbIpInfosByJsonCompleted;
        
        /// <summary>
        /// 获取本机IP信息
        /// </summary>
        public void AsyncGetIpInfos()
        {
            using (var webClient = new WebClient())
            {
                // The handler is attached before the download starts, so the completion cannot be
                // missed.
                webClient.DownloadStringCompleted += (sender, e) =>
                {
                    if (e.Error == null)
                    {
                        // With no subscriber the response is dropped: no parsing and no error
                        // upload, even when the body is unusable.
                        if (this.AsyncGetIpInfosCompleted != null)
                        {
                            // Each JSON null becomes an empty quoted string before parsing;
                            // string values are kept as they are.
                            string result = JsonSerializer.NullToEmpty(e.Result);

                            // The first endpoint returns XML, so XmlSerializer parses it here; a
                            // null result sends the full response text to the error log.
                            IpInfo ipInfo = XmlSerializer.Deserialize<IpInfo>(result);

                            if (ipInfo == null)
                            {
                                string msg = getIpAddressUrl + "获取IP地址失败：返回信息（" + result + ")";
                                UploadErrorLog(IpInfosApiService.LOG_FORMAT_TAG + msg);
                            }
                            else
                            {
                                this.AsyncGetIpInfosCompleted(sender, new ServiceEventArgs<IpInfo>(ipInfo));
                            }
                        }
                    }
                    else
                    {
                        // A transfer error is written to the local log and also uploaded, giving
                        // two records for one failure.
                        Logger.WriteLog(LogLevel.Error, IpInfosApiService.LOG_FORMAT_TAG + getIpAddressUrl + "," + e.Error.Message);

                        string msg = getIpAddressUrl + "获取IP地址失败：" + e.Error.Message;
                        UploadErrorLog(IpInfosApiService.LOG_FORMAT_TAG + msg);
                    }
                };

                // Returns immediately; the handler runs later, when the download finishes.
                webClient.DownloadStringAsync(new Uri(getIpAddressUrl));
            }
        }

        /// <summary>
        /// 获取本机IP信息
        /// </summary>
        /// <param name="ip">ip地址,myip时表示查询本机</param>
        /// <param name="type">返回Json或model</param>
        public void AsyncGetTbIpInfos(string ip = "myip", ReturnType type = ReturnType.JSON)
        {
            using (var webClient = new WebClient())
            {
                webClient.DownloadStringCompleted += (sender, e) =>
                    {
                        if (e.Error == null)
                        {
                            // Parsing starts if either event has a subscriber; each branch raises
                            // its own event only when that event has a subscriber.
                            if (this.AsyncGetTbIpInfosByModelCompleted != null || this.AsyncGetTbIpInfosByJsonCompleted != null)
                            {
                                string result = Regex.Unescape(JsonSerializer.NullToEmpty(e.Result));

                                // The lambda captures type and ip, so each call uses its own
                                // arguments even if several lookups overlap.
                                switch (type)
                                {
                                    case ReturnType.MODEL:
                                        TbIpInfo tbIpInfo = JsonSerializer.Deserialize<TbIpInfo>(result);

                                        if (tbIpInfo == null)
                                        {
                                            string msg = getIpAddressUrlFromTb + ip + "；获取IP地址失败：返回信息（" + result + ")";
                                            UploadErrorLog(IpInfosApiService.LOG_FORMAT_TAG + msg);
                                        }
                                        else if (AsyncGetTbIpInfosByModelCompleted != null)
                                        {
                                            AsyncGetTbIpInfosByModelCompleted(sender, new ServiceEventArgs<TbIpInfo>(tbIpInfo));
                                        }
                                        break;

                                    case ReturnType.JSON:
                                        // The JSON path checks only for empty text, so any
                                        // non-empty body is passed on even if it is not valid
                                        // JSON.
                                        if (string.IsNullOrEmpty(result))
                                        {
                                            string msg = getIpAddressUrlFromTb + ip + "；获取IP地址失败：返回信息（" + result + ")";
                                            UploadErrorLog(IpInfosApiService.LOG_FORMAT_TAG + msg);
                                        }
                                        else if (AsyncGetTbIpInfosByJsonCompleted != null)
                                        {
                                            AsyncGetTbIpInfosByJsonCompleted(sender, new ServiceEventArgs<string>(result));
                                        }

                                        break;

                                    // Reached only by enum values outside JSON and MODEL, which
                                    // end silently without an event or an upload.
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Error, IpInfosApiService.LOG_FORMAT_TAG + getIpAddressUrlFromTb + ip + "," + e.Error.Message);

                            string msg = getIpAddressUrlFromTb + ip + "，获取IP地址失败：" + e.Error.Message;
                            UploadErrorLog(IpInfosApiService.LOG_FORMAT_TAG + msg);
                        }
                    };
                webClient.DownloadStringAsync(new Uri(getIpAddressUrlFromTb + ip));
            }
        }

        /// <summary>
        /// 上传错误日志至后台
        /// </summary>
        /// <param name="error"></param>
        private void UploadErrorLog(string error)
        {
            // Each upload builds a new LogRecordService and tags the record with
            // ServiceExceptionCode; the message text already includes LOG_FORMAT_TAG from the
            // caller.
            string logRecordJson = JsonSerializer.Serialize<ResponseBase>(InitErrorMessage(error));

            LogRecordService logRecordService = new LogRecordService();
            logRecordService.InsertLogRecordRequest(LogRecordTypeCode.ServiceExceptionCode, logRecordJson);
        }

        /// <summary>
        /// 初始化错误信息为json格式
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        private ResponseBase InitErrorMessage(string error)
        {
            // Every uploaded error uses the same fixed errCode with success false, so only the
            // message tells one failure from another.
            return new ResponseBase { 
                 errCode = "03030000"
               , message = error
               , success = false
            };
        }
    }
}
