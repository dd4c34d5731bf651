/*
 * Sends client log entries to the server and looks up the caller's area by IP, with every
 * asynchronous reply coming back through the IHttpClientDelegate callbacks. Each request starts on
 * an HttpClientManager whose TagId is one of the tag constants below. ReceiveResponse and
 * HandleFailureResponse switch on that tag to choose how to parse the reply and which event to
 * raise. Log records are built by GetLogRecordRequest, which attaches the shared Device snapshot,
 * and are posted from a background task. An IP lookup tries the Sina service first and falls back
 * to the Sohu service when that request fails, and both report the area through
 * AreaSearchResponseSuccess.
 */
using DalmeVel.Utilities;
using DalmeVel.Communication;
using DalmeVel.Services.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
namespace DalmeVel.Services
{
    /// <summary>
    /// 日志记录Service类
    /// 
    /// 功能：
    /// 1.记录各种类型日志并上传至服务器
    /// 2.实现HttpClientDelegate接口的ReceiveResponse方法用于接收Http post返回数据并返回相应事件调用
    /// 3.实现HttpClientDelegate接口的HandleFailureResponse方法用于接收Http post请求失败的错误信息,并返回相应错误信息
    /// </summary>
    public class LogRecordService : IHttpClientDelegate
    {
        #region Const Variable
        /// <summary>
        /// Prefix placed before every log message this class writes.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,LogRecordService,";
        /// <summary>
        /// Generic message sent through WebErrorOccurred on every transport failure, and whenever
        /// no server error code maps to a specific text.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        //API TAG
        private const string API_LOG_RECORD_TAG = "sdp/stxx/jcxx/insertlog";

        //Http Post TagId
        private const string INSERT_LOG_RECORD_TO_SERVER = "UploadLogRecordToServer";
        /// <summary>
        /// The LOG_ constants are only used as log text. The plain tag constants are what
        /// ReceiveResponse matches, so a tag set on a request must equal one of its case labels, or
        /// the default branch drops the reply.
        /// </summary>
        private const string LOG_INSERT_LOG_RECORD_TO_SERVER = "UploadLogRecordToServer sdp/stxx/jcxx/insertlog";
        private const string API_SEARCH_AREA_IP = "http://int.dpool.sina.com.cn/iplookup/iplookup.php?format=js";
        private const string SEARCH_AREA_IP = "SearchAreaOfIpBySina";
        private const string LOG_SEARCH_AREA_IP = "SearchAreaOfIpBySina http://int.dpool.sina.com.cn/iplookup/iplookup.php?format=js";
        /// <summary>
        /// Text that precedes the JSON object in the Sina reply; ReceiveResponse removes it, along
        /// with the trailing character, to get parseable JSON.
        /// </summary>
        private const string SEARCH_AREA_IP_HEADER = "var remote_ip_info = ";
        private const string API_SOHU_CITYDATA_IP = "http://pv.sohu.com/cityjson?ie=utf-8";
        private const string SOHU_CITYDATA_IP = "SearchAreaOfIpBySohu";
        private const string LOG_SOHU_CITYDATA_IP = "SearchAreaOfIpBySohu http://pv.sohu.com/cityjson?ie=utf-8";
        /// <summary>
        /// Plays the same role as SEARCH_AREA_IP_HEADER, for the Sohu reply.
        /// </summary>
        private const string SOHU_CITYDATA_IP_HEADER = "var returnCitySN = ";
        #endregion

        #region Event
        /// <summary>
        /// Raised with a readable message when a request fails or when a log upload reply yields no
        /// object.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;
        /// <summary>
        /// Raised with the server's success flag once a log upload reply has been deserialized.
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> IsInsertLogRecordSuccess;
        /// <summary>
        /// Raised by both IP lookups with the area text, or with an empty string when the reply is
        /// empty, lacks the expected prefix or yields no object.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> AreaSearchResponseSuccess;
        #endregion

        #region Public
        /// <summary>
        /// HttpClientManager类中HandleResponse方法请求成功后返回接收数据方法
        /// 
        /// 根据tagId返回对应的接收数据方法
        /// </summary>
        /// <param name="receivedData">接收数据</param>
        /// <param name="tagId">请求标识Id</param>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            // The tag was set on the HttpClientManager that sent the request, so it identifies
            // which call this reply belongs to; unknown tags are ignored.
            switch (tagId)
            {
                case INSERT_LOG_RECORD_TO_SERVER:
                    Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + INSERT_LOG_RECORD_TO_SERVER + receivedData);
                    // A null result means the body did not become a ResponseBase, and that case is
                    // reported as a web error rather than as a failed upload.
                    ResponseBase uploadLogRecordResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    if (uploadLogRecordResponse != null)
                    {
                        // Listeners get the server's success flag; a reply with success false
                        // still arrives here and not through WebErrorOccurred.
                        if (IsInsertLogRecordSuccess != null)
                        {
                            IsInsertLogRecordSuccess(this, new ServiceEventArgs<bool>(uploadLogRecordResponse.success));
                        }
                    }
                    else
                    {
                        // The response is null in this branch, so FailureResponse always falls
                        // back to the generic message.
                        FailureResponse(uploadLogRecordResponse, tagId);
                    }
                    break;
                case SEARCH_AREA_IP:
                    Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + SEARCH_AREA_IP + receivedData);
                    AreaSearchResponse areaSearchResponse = null;
                    // Only a reply that carries the expected prefix is parsed; anything else
                    // leaves areaSearchResponse null and yields an empty area string below.
                    if (!string.IsNullOrEmpty(receivedData) && receivedData.Contains(SEARCH_AREA_IP_HEADER))
                    {
                        // Replace removes every occurrence of the prefix, not just a leading one.
                        string result = receivedData.Replace(SEARCH_AREA_IP_HEADER, string.Empty);                        
                        if (result.Length >= 1)
                        {
                            // Drops the last character, so a body shaped like "var remote_ip_info
                            // = {...};" becomes "{...};" after the replace and "{...}" after this
                            // step.
                            result = result.Substring(0, result.Length - 1);
                        }
                        areaSearchResponse = JsonSerializer.Deserialize<AreaSearchResponse>(result);
                    }
                    // Without a listener the parsed result is discarded.
                    if (AreaSearchResponseSuccess != null)
                    {
                        if (areaSearchResponse != null)
                        {
                            // AreaSearchResponse.ToString joins province and city.
                            AreaSearchResponseSuccess(this, new ServiceEventArgs<string>(areaSearchResponse.ToString()));
                        }
                        else
                        {
                            // An empty string is still raised, so listeners are notified even when
                            // the lookup produced nothing usable.
                            AreaSearchResponseSuccess(this, new ServiceEventArgs<string>(string.Empty));
                        }                        
                    }
                    break;
                case SOHU_CITYDATA_IP:
                    Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + SOHU_CITYDATA_IP + receivedData);
                    SohuCityDataResponse sohuApiResponse = null;
                    // Uses the same prefix-and-trailing-character trimming as the Sina case, with
                    // the Sohu prefix.
                    if (!string.IsNullOrEmpty(receivedData) && receivedData.Contains(SOHU_CITYDATA_IP_HEADER))
                    {
                        string result = receivedData.Replace(SOHU_CITYDATA_IP_HEADER, string.Empty);
                        if (result.Length >= 1)
                        {
                            result = result.Substring(0, result.Length - 1);
                        }
                        sohuApiResponse = JsonSerializer.Deserialize<SohuCityDataResponse>(result);
                    }
                    if (AreaSearchResponseSuccess != null)
                    {
                        if (sohuApiResponse != null)
                        {
                            // Only the cname field is reported; cip and cid are deserialized but
                            // not passed on.
                            AreaSearchResponseSuccess(this, new ServiceEventArgs<string>(sohuApiResponse.cname));
                        }
                        else
                        {
                            AreaSearchResponseSuccess(this, new ServiceEventArgs<string>(string.Empty));
                        }
                    }
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Http服务或解析json异常时回调方法
        /// </summary>
        /// <param name="res">返回对象</param>
        /// <param name="tagId">进程id</param>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            // Nothing is logged or raised when no one listens to WebErrorOccurred.
            if (WebErrorOccurred != null)
            {
                string errorString = WEB_ERROR_INFO_TAG;
                // The server text is used only when the response exists, has an errCode and that
                // code is a key in AppData.ErrorCodes; otherwise the generic message stays.
                if (res != null && !string.IsNullOrEmpty(res.errCode) && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    errorString = AppData.ErrorCodes[res.errCode];
                }

                Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + tagId + errorString);

                WebErrorOccurred(this, new ServiceEventArgs<string>(errorString));
            }
        }

        /// <summary>
        /// HttpClientManager类中HandleFailure方法接收数据失败后调用
        /// </summary>
        /// <param name="error">异常对象</param>
        /// <param name="tagId">请求标识Id</param>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            // Every transport failure is logged with its tag before anything else, whether or not
            // listeners exist.
            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + tagId + error.Message);

            if (WebErrorOccurred != null)
            {
                // The exception text is not passed on; listeners always receive the generic
                // message.
                WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
            // A failed Sina lookup is retried once through Sohu. A failed Sohu lookup comes back
            // here with its own tag and is not retried, so the chain ends there.
            if (tagId == SEARCH_AREA_IP)
            {
                SearchAreaOfIpBySohu();
            }
        }

        /// <summary>
        /// 使用WebClient上传日志记录
        /// </summary>
        /// <param name="record">提交日志记录对象</param>
        public void UploadLogRecordToServer(LogRecordInfoRequest record)
        {
            // A new manager is created for each call. Setting the delegate to this routes the
            // reply to ReceiveResponse and failures to HandleFailureResponse, and the tag selects
            // the INSERT_LOG_RECORD_TO_SERVER branch.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = INSERT_LOG_RECORD_TO_SERVER;
            NameValueCollection paramItems = new NameValueCollection();
            // The whole record, device and log list together, is serialized to JSON and sent as
            // the single form field "log".
            string uploadContent = JsonSerializer.Serialize(record);
            paramItems.Add("log", uploadContent);
            // The endpoint is AppData.BaseUrl with the API path appended directly, with no
            // separator added.
            Uri uri = new Uri(AppData.BaseUrl + API_LOG_RECORD_TAG);
            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, paramItems, null, true);
            // Logged after the request is handed to the manager, recording the JSON that was
            // posted.
            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + LOG_INSERT_LOG_RECORD_TO_SERVER + uploadContent);
        }

        /// <summary>
        ///  使用HttpClient上传日志记录
        /// </summary>
        /// <param name="record">提交日志记录对象</param>
        public void UploadLogRecordToServerUseHttpCilent(LogRecordInfoRequest record)
        {
            // Unlike UploadLogRecordToServer, this path raises no events and bypasses
            // ReceiveResponse; its outcome is only logged.
            try
            {
                using (var client = new Communication.HttpClient(
                    Communication.HttpClient.HttpClientMode.SAP))
                {
                    NameValueCollection paramItems = new NameValueCollection();
                    string uploadContent = JsonSerializer.Serialize(record);
                    paramItems.Add("log", uploadContent);
                    Uri uri = new Uri(AppData.BaseUrl + API_LOG_RECORD_TAG);
                    client.Headers["token"] = AppData.Token;
                    client.UploadValuesCompleted += (object sender, UploadValuesCompletedEventArgs e) =>
                    {
                        // Only a completion error is logged; a successful reply body is not read.
                        if (e.Error != null)
                        {
                            Logger.WriteLog(LogLevel.ERROR, e.Error.Message + e.Error.Source);
                        }
                    };
                    client.UploadValuesAsync(uri, paramItems);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while building or starting the request are logged as FATAL and
                // are not rethrown.
                Logger.WriteLog(LogLevel.FATAL, ex.Message + ex.Source);
            }
        }
        
        /// <summary>
        /// 根据IP搜索地域（新浪地域IP查询接口）
        /// </summary>
        internal void SearchAreaOfIpBySina()
        {
            // Posts an empty form to the Sina lookup address under tag SEARCH_AREA_IP. The reply
            // is parsed in ReceiveResponse, and a failure falls back to SearchAreaOfIpBySohu.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = SEARCH_AREA_IP;

            NameValueCollection paramItems = new NameValueCollection();
            Uri uri = new Uri(API_SEARCH_AREA_IP);
           
            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, paramItems, null, true);
            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + LOG_SEARCH_AREA_IP);
        }

        /// <summary>
        /// 根据IP搜索地域（搜狐地域IP查询接口）
        /// </summary>
        internal void SearchAreaOfIpBySohu()
        {
            // Sends the same request shape as the Sina lookup, under tag SOHU_CITYDATA_IP;
            // HandleFailureResponse also starts this method after a Sina failure.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = SOHU_CITYDATA_IP;

            NameValueCollection paramItems = new NameValueCollection();
            Uri uri = new Uri(API_SOHU_CITYDATA_IP);

            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, paramItems, null, true);
            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + LOG_SOHU_CITYDATA_IP);
        }

        /// <summary>
        /// Builds a request holding the shared Device snapshot and one LogRecord. seq is
        /// AppData.GUID, logTime is the local time formatted by the current culture, and logType is
        /// the code string from LogRecordTypeCode.ToString; for example, NetworkCode gives
        /// "02010001".
        /// </summary>
        private LogRecordInfoRequest GetLogRecordRequest(LogRecordTypeCode logType, string content)
        {
            return new LogRecordInfoRequest
            {
                device = Device.Instance,
                logs = new List<DalmeVel.Models.LogRecord>()
                {
                    new DalmeVel.Models.LogRecord()
                    {
                        seq = AppData.GUID,
                        logTime = DateTime.Now.ToString(),
                        logType = logType.ToString(),
                        content = content
                    }
                }
            };
        }

        /// <summary>
        /// 上传日志记录信息
        /// </summary>
        /// <param name="logType">日志类型</param>
        /// <param name="content">内容</param>
        public void InsertLogRecordRequest(LogRecordTypeCode logType, string content)
        {
            // Building the request and starting the upload run on a pool task, so the caller
            // returns at once; Device.Instance may gather hardware details on its first use.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                LogRecordInfoRequest request = GetLogRecordRequest(logType, content);
                 UploadLogRecordToServer(request);
            });
        }

        /// <summary>
        /// 上传日志记录信息
        ///  使用HttpClient上传日志记录
        /// </summary>
        /// <param name="logType">日志类型</param>
        /// <param name="content">内容</param>
        public void InsertLogRecordRequestUseHttpClient(LogRecordTypeCode logType, string content)
        {
            // Works like InsertLogRecordRequest but uploads through
            // UploadLogRecordToServerUseHttpCilent, so no events are raised.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                LogRecordInfoRequest request = GetLogRecordRequest(logType, content);
                UploadLogRecordToServerUseHttpCilent(request);
            });
        }

        /// <summary>
        /// 上传network日志记录信息
        /// </summary>
        internal void InsertNetworkRecordRequest()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                IpInfosApiService ipInfosService = new IpInfosApiService();
                // Subscribed before AsyncGetTbIpInfos is called. A null result uploads nothing,
                // while any other result, even an empty string, becomes the content of a
                // NetworkCode log record.
                ipInfosService.AsyncGetTbIpInfosByJsonCompleted += (object sender, ServiceEventArgs<string> e) =>
                {
                    if (e.Result != null)
                    {
                        LogRecordInfoRequest request = GetLogRecordRequest(LogRecordTypeCode.NetworkCode, e.Result);
                        UploadLogRecordToServer(request);
                    }
                };
                ipInfosService.AsyncGetTbIpInfos("myip", DalmeVel.Services.IpInfosApiService.ReturnType.JSON);
            });
        }
        #endregion
    }    

}
