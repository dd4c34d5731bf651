/*
 * Sends the declaration-management requests (list query, declaration data download, result import)
 * as form posts to paths under AppData.BaseUrl and turns the replies into events. Each request
 * method creates its own HttpClientManager, registers this instance as its delegate and sets a
 * tag. ReceiveResponse switches on those same tag strings to pick the response type and the
 * completion event. Replies that fail to parse, report success false, or have no completion
 * subscriber go through FailureResponse, which raises WebErrorOccurred with a message looked up in
 * AppData.ErrorCodes. Every request reads AppData.TaxDate as the ssQj period, so it must be set
 * before any call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;


using DalmeVel.Communication;
using DalmeVel.Models;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;

namespace DalmeVel.Services
{
    /// <summary>
    /// 网页错误提示事件参数类
    /// </summary>
    public sealed class ServiceEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Payload handed to subscribers; it is a public field, so handlers can read or overwrite
        /// it.
        /// </summary>
        public T Result;

        public ServiceEventArgs(T result)
        {
            Result = result;
        }
    }

    public class SbManageService : IHttpClientDelegate
    {
        #region 构造节点

        /// <summary>
        /// 申报管理相关调用服务
        /// </summary>
        public SbManageService()
        {
        }

        #endregion

        #region 定义全局变量

        /// <summary>
        /// Prefix on every log line from this class, followed by an operation tag and then the
        /// payload or error text.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,SbManageService,";
        private const string LOG_GET_SBDATA_ASYNC_TAG = " DownloadSbDataAsync + " + API_GET_SBDATA_ASYNC_TAG + " ";
        private const string LOG_GET_SBLIST_ASYNC_TAG = " DownloadSbDataAsync + " + API_GET_SBLIST_ASYNC_TAG + " ";
        private const string LOG_IMPORT_SBJG_ASYNC_TAG = " UploadSbjgAsync + " + API_IMPORT_SBJG_ASYNC_TAG + " ";

        /// <summary>
        /// These tags are assigned to each client's TagId and matched by the case labels in
        /// ReceiveResponse, so a request method and its reply branch must use the same constant.
        /// </summary>
        private const string GET_SBDATA_ASYNC_TAG = "DownloadSbDataAsync";
        private const string GET_SBLIST_ASYNC_TAG = "DownloadSbListAsync";
        private const string IMPORT_SBJG_ASYNC_TAG = "UploadSbjgAsync";
        /// <summary>
        /// Fallback error text, used when a reply's errCode has no mapped message and always used
        /// for exception failures.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        /// <summary>
        /// Relative paths are concatenated directly onto AppData.BaseUrl with no leading slash, so
        /// BaseUrl must end with a separator to form the intended path.
        /// </summary>
        private const string API_GET_SBDATA_ASYNC_TAG = "stp/sbxx/sbgl/getsbbdatabw";
        private const string API_GET_SBLIST_ASYNC_TAG = "stp/sbxx/sbgl/querysbb";
        private const string API_IMPORT_SBJG_ASYNC_TAG = "stp/sbxx/sbgl/importsbbjg";

        #endregion

        #region 定义委托变量以及事件变量
        /// <summary>
        /// 服务错误返回事件变量
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;

        /// <summary>
        /// 下载申报数据完成事件变量
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> DownloadSbDataCompleted;

        /// <summary>
        /// 申报列表下载完成事件变量
        /// </summary>
        public event EventHandler<ServiceEventArgs<BbCodeResponse>> DownloadSbListCompleted;

        /// <summary>
        /// 导入缴款结果下载完成事件变量
        /// </summary>
        public event EventHandler<ServiceEventArgs<ResponseBase>> UploadSbjgCompleted;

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
            // A tag with no matching case is ignored: nothing is logged and no event is raised.
            switch (tagId)
            {
                case GET_SBDATA_ASYNC_TAG:
                    //请求结果日志记录
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_GET_SBDATA_ASYNC_TAG + receivedData);

                    // The data reply is parsed only to check success; subscribers receive the raw
                    // JSON text, not the parsed object.
                    var sbDataResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    // All three conditions must hold. A successful reply that has no
                    // DownloadSbDataCompleted subscriber also goes to FailureResponse and can
                    // surface as an error.
                    if (DownloadSbDataCompleted != null && sbDataResponse != null && sbDataResponse.success)
                    {
                        DownloadSbDataCompleted(this, new ServiceEventArgs<string>(receivedData));
                    }
                    else
                    {
                        // sbDataResponse may be null here; FailureResponse then falls back to the
                        // generic text.
                        this.FailureResponse(sbDataResponse, tagId);
                    }

                    break;

                case GET_SBLIST_ASYNC_TAG:
                    //请求结果日志记录
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_GET_SBLIST_ASYNC_TAG + receivedData);

                    // The list reply is parsed as BbCodeResponse, which must be usable as a
                    // ResponseBase because the else branch passes it to FailureResponse.
                    var sbListResponse = JsonSerializer.Deserialize<BbCodeResponse>(receivedData);
                    if (DownloadSbListCompleted != null && sbListResponse != null && sbListResponse.success)
                    {
                        DownloadSbListCompleted(this, new ServiceEventArgs<BbCodeResponse>(sbListResponse));
                    }
                    else
                    {
                        this.FailureResponse(sbListResponse, tagId);
                    }

                    break;

                case IMPORT_SBJG_ASYNC_TAG:
                    //请求结果日志记录
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_IMPORT_SBJG_ASYNC_TAG + receivedData);

                    var sbjgResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    // Same three-part check as the data branch, but subscribers get the parsed
                    // ResponseBase rather than the raw text.
                    if (UploadSbjgCompleted != null && sbjgResponse != null && sbjgResponse.success)
                    {
                        UploadSbjgCompleted(this, new ServiceEventArgs<ResponseBase>(sbjgResponse));
                    }
                    else
                    {
                        this.FailureResponse(sbjgResponse, tagId);
                    }

                    break;
            }
        }

        /// <summary>
        /// webservice错误时回调函数
        /// </summary>
        /// <param name="res">返回结果</param>
        /// <param name="tagId">服务标签</param>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            //服务请求错误
            if (WebErrorOccurred != null)
            {
                // With no WebErrorOccurred subscriber this method does nothing at all, not even
                // the log write.
                string errorString = WEB_ERROR_INFO_TAG;

                // Example: a reply whose errCode is a key of AppData.ErrorCodes yields the mapped
                // text. A null reply, an empty errCode or an unknown code keeps the fallback.
                if (res != null && !string.IsNullOrEmpty(res.errCode) && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    errorString = AppData.ErrorCodes[res.errCode];
                }
                
                //错误日志记录
                Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + tagId + errorString);

                WebErrorOccurred(this, new ServiceEventArgs<string>(errorString));
            }
        }

        /// <summary>
        /// Unlike FailureResponse, this logs before checking for a subscriber and never consults
        /// ErrorCodes; subscribers only see the fixed message, not the exception.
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
        /// 导入缴款结果
        /// </summary>
        /// <param name="customerID">客户端标识</param>
        /// <param name="bbCode">待导入的申报表标识</param>
        /// <param name="sbjg">申报结果（申报主体类型及含款标志）</param>
        public void UploadSbjgAsync(string customerID, string bbCode, Sbjg sbjg)
        {
            HttpClientManager client = new HttpClientManager();

            client.HttpClientDelegate = this;
            client.TagId = IMPORT_SBJG_ASYNC_TAG;

            // The query-style string mirrors the form fields and is passed to the client and
            // logged. The form field sbzt carries sbjg.sbbz. A null sbjg throws here, before any
            // request is made.
            string parameters = "khId=" + customerID + "&bbCode=" + bbCode + "&ssQj=" + AppData.TaxDate + "&sbzt=" + sbjg.sbbz + "&hkbz=" + sbjg.hkbz;
            NameValueCollection form = new NameValueCollection();
            form.Add("khId", customerID);
            form.Add("bbCode", bbCode);
            form.Add("ssQj", AppData.TaxDate);
            form.Add("sbzt", sbjg.sbbz);
            form.Add("hkbz", sbjg.hkbz);

            // new Uri throws UriFormatException if BaseUrl plus the path is not an absolute URI,
            // so nothing is sent in that case.
            Uri requestUri = new Uri(AppData.BaseUrl + API_IMPORT_SBJG_ASYNC_TAG);
            // ReceiveResponse handles this reply in the branch matching the TagId set above.
            client.CreateHttpClientForResponse(requestUri, HttpClientOperation.UploadValueAsync, parameters, form, null, true);

            // Written after the request call returns, using the same parameter string that was
            // handed to the client.
            Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_IMPORT_SBJG_ASYNC_TAG + parameters);
        }

        /// <summary>
        /// 下载申报数据
        /// </summary>
        /// <param name="customerID">客户端标识</param>
        /// <param name="bbCode">待导入的申报表标识</param>
        /// <param name="isxxwlqy">未使用</param>
        public void DownloadSbDataAsync(string customerID, string bbCode, int isxxwlqy)
        {
            HttpClientManager client = new HttpClientManager();

            client.HttpClientDelegate = this;
            client.TagId = GET_SBDATA_ASYNC_TAG;

            // Same pattern as UploadSbjgAsync but with three fields; the period again comes from
            // AppData.TaxDate.
            string parameters = "khId=" + customerID + "&ssQj=" + AppData.TaxDate + "&bbCode=" + bbCode;

            NameValueCollection form = new NameValueCollection();
            form.Add("khId", customerID);
            form.Add("ssQj", AppData.TaxDate);
            form.Add("bbCode", bbCode);

            Uri requestUri = new Uri(AppData.BaseUrl + API_GET_SBDATA_ASYNC_TAG);
            client.CreateHttpClientForResponse(requestUri, HttpClientOperation.UploadValueAsync, parameters, form, null, true);

            Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_GET_SBDATA_ASYNC_TAG + parameters);
        }

        /// <summary>
        /// 申报列表查询
        /// </summary>
        /// <param name="pageIndex">第几页，从1开始</param>
        /// <param name="pageSize">每页记录条数</param>
        public void DownloadSbListAsync(int pageIndex, int pageSize)
        {
            HttpClientManager client = new HttpClientManager();

            client.HttpClientDelegate = this;
            client.TagId = GET_SBLIST_ASYNC_TAG;

            // Example: pageIndex 2 and pageSize 20 give "pageIndex=2&pageSize=20&ssQj=" followed
            // by the tax period. Neither value is range-checked, so 0 or negatives are sent as
            // given.
            string parameters = "pageIndex=" + pageIndex + "&pageSize=" + pageSize + "&ssQj=" + AppData.TaxDate;
            NameValueCollection form = new NameValueCollection();
            form.Add("pageIndex", pageIndex.ToString());
            form.Add("pageSize", pageSize.ToString());
            form.Add("ssQj", AppData.TaxDate);

            Uri requestUri = new Uri(AppData.BaseUrl + API_GET_SBLIST_ASYNC_TAG);
            client.CreateHttpClientForResponse(requestUri, HttpClientOperation.UploadValueAsync, parameters, form, null, true);

            Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_GET_SBLIST_ASYNC_TAG + parameters);
        }

        #endregion
    }
}
