/*
 * Wraps a set of back-end calls (account lookups, customer lookups, SMS verification-code and
 * password reset, and a paged report list) behind fire-and-forget methods whose replies come back
 * as events. Each Async method builds form values, points a fresh HttpClientManager at
 * AppData.BaseUrl plus an API path, and tags it with a short tag constant. The replies then arrive
 * in ReceiveResponse, which switches on that tag. It deserializes the body into the matching
 * response model and raises the matching Sync...Completed event. Rejected or unreadable replies
 * are logged and turned into a WebErrorOccurred message by FailureResponse, while transport
 * exceptions reach HandleFailureResponse.
 */
namespace DalmeVel.Services
{
    #region reference
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using DalmeVel.Communication;
    using DalmeVel.Models;
    using DalmeVel.Services.Models;
    using DalmeVel.Utilities;
    #endregion

    /// <summary>
    /// 财税助手服务
    /// </summary>
    public class FiscalAssistantService : ContextBoundObject, IHttpClientDelegate
    {
        /// <summary>
        /// Every log line starts with this prefix and then one of the LOG_ tags, whose leading and
        /// trailing spaces keep the parts apart. For example, a failed report list reply logs as
        /// "DalmeVel.Services,FiscalAssistantService, AsyncCksBgdList stp/sbxx/cks/listbgd "
        /// followed by the raw reply body.
        /// </summary>
        const string LOG_FORMAT_TAG = "DalmeVel.Services" + ",FiscalAssistantService,";

        /// <summary>
        /// 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// </summary>
        const string LOG_ASYNC_QYZ_USERID_TAG = " AsyncQyzInfo sap/ztxx/ztgl/listnotusebyqyzuserid ";
        /// <summary>
        /// 查询客户通过主键ID客户信息
        /// </summary>
        const string LOG_ASYNC_GET_KHXX_BYID_TAG = " AsyncKhxxInfo sdp/khxx/khgl/findkhswxxbyid ";
        /// <summary>
        /// 查询客户通过主键ID客户信息(财天状态)
        /// </summary>
        const string LOG_ASYNC_GET_KHXX_HAVEZT_TAG = " AsyncKhxxInfo sdp/khxx/khgl/querysimplekhztxxlist ";
        /// <summary>
        /// 获取初始密码验证码
        /// </summary>
        const string LOG_ASYNC_GET_MESSAGE_CODE_TAG = " AsyncGetInitPwdCode sdp/sms/vcode/getinitpwdvcode ";
        /// <summary>
        /// 验证验证码是否正确
        /// </summary>
        const string LOG_ASYNC_CHECK_MESSAGE_CODE_TAG = " AsyncCheckInitPwdCode sdp/sms/vcode/checkvcode ";
        /// <summary>
        /// 发送重置密码的信息
        /// </summary>
        const string LOG_ASYNC_RESET_PASSWORD_TAG = " AsyncResetPassword sdp/sms/vcode/resetpassword ";
        /// <summary>
        /// 日志服务兑换券列表请求
        /// </summary>
        const string LOG_ASYNC_CKS_BGDLIST_TAG = " AsyncCksBgdList stp/sbxx/cks/listbgd ";
        /// <summary>
        /// 服务器繁忙，请稍候重试
        /// </summary>
        const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        /// <summary>
        /// 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// </summary>
        const string ASYNC_QYZ_USERID_TAG = "listnotusebyqyzuserid";
        /// <summary>
        /// 查询客户通过主键ID客户信息
        /// </summary>
        const string ASYNC_GET_KHXX_BYID_TAG = "findkhswxxbyid";
        /// <summary>
        /// 查询客户通过主键ID客户信息(财天状态)
        /// </summary>
        const string ASYNC_GET_KHXX_HAVEZT_TAG = "querysimplekhztxxlist ";
        /// <summary>
        /// 获取初始密码验证码
        /// </summary>
        const string ASYNC_GET_MESSAGE_CODE_TAG = "getinitpwdvcode";
        /// <summary>
        /// 验证验证码是否正确
        /// </summary>
        const string ASYNC_CHECK_MESSAGE_CODE_TAG = "checkvcode";
        /// <summary>
        /// 发送重置密码的信息
        /// </summary>
        const string ASYNC_RESET_PASSWORD_TAG = "resetpassword";
        /// <summary>
        /// 日志服务兑换券列表请求
        /// </summary>
        const string ASYNC_CKS_BGDLIST_TAG = "listbgd";

        /// <summary>
        /// 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// </summary>
        const string API_ASYNC_QYZ_USERID_TAG = "sap/ztxx/ztgl/listnotusebyqyzuserid";
        /// <summary>
        /// 查询客户通过主键ID客户信息
        /// </summary>
        const string API_ASYNC_GET_KHXX_BYID_TAG = "sdp/khxx/khgl/findkhswxxbyid";
        /// <summary>
        /// 查询客户通过主键ID客户信息(财天状态)
        /// </summary>
        const string API_ASYNC_GET_KHXX_HAVEZT_TAG = "sdp/khxx/khgl/querysimplekhztxxlist";
        /// <summary>
        /// 获取初始密码验证码
        /// </summary>
        const string API_ASYNC_GET_MESSAGE_CODE_TAG = "sdp/sms/vcode/getinitpwdvcode";
        /// <summary>
        /// 验证验证码是否正确
        /// </summary>
        const string API_ASYNC_CHECK_MESSAGE_CODE_TAG = "sdp/sms/vcode/checkvcode";
        /// <summary>
        /// 发送重置密码的信息
        /// </summary>
        const string API_ASYNC_RESET_PASSWORD_TAG = "sdp/sms/vcode/resetpassword";
        /// <summary>
        /// 日志服务兑换券列表请求
        /// </summary>
        const string API_ASYNC_CKS_BGDLIST_TAG = "stp/sbxx/cks/listbgd";
        #region 标签

        #region 服务器返回错误提示
        /// <summary>
        /// 服务器返回错误提示
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;
        #endregion

        #region 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// <summary>
        /// 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// </summary>
        public event EventHandler<ServiceEventArgs<List<QyzInfo>>> SyncQyzInfoCompleted;
        #endregion

        #region 查询客户通过主键ID客户信息
        /// <summary>
        /// 查询客户通过主键ID客户信息
        /// </summary>
        public event EventHandler<ServiceEventArgs<Customer>> SyncCustomerInfoCompleted;
        #endregion

        #region 查询客户通过主键ID客户信息(财天状态)
        /// <summary>
        /// 查询客户通过主键ID客户信息
        /// </summary>
        public event EventHandler<ServiceEventArgs<List<QyzInfo>>> SyncCustomerHaveZtInfoCompleted;
        #endregion

        #region 获取初始密码验证码
        /// <summary>
        /// 获取初始密码验证码
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> SyncInitMsgCodeCompleted;
        #endregion

        #region 获取初始密码验证码错误
        /// <summary>
        /// 获取初始密码验证码错误
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> SyncInitMsgCodeWrongCompleted;
        #endregion

        #region 验证手机动态密码
        /// <summary>
        /// 验证手机动态密码
        /// </summary>
        public event EventHandler<ServiceEventArgs<InitMsgCodeResponse>> SyncCheckCodeCompleted;
        #endregion

        #region 重置密码
        /// <summary>
        /// 重置密码
        /// </summary>
        public event EventHandler<ServiceEventArgs<ResponseBase>> SyncResetPasswordCompleted;
        #endregion

        #region 日志服务兑换券列表请求
        /// <summary>
        /// 日志服务兑换券列表请求
        /// </summary>
        public event EventHandler<ServiceEventArgs<CksBgdResponse>> SyncCksBgdListCompleted;
        #endregion
        #endregion

        /// <summary>
        /// Reply callback for every request started below. The tagId is whatever the request method
        /// put in HttpClientManager.TagId, so a tag constant and its switch case must stay
        /// identical, trailing spaces included. A reply whose tag matches no case is dropped
        /// without a log entry.
        /// </summary>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            // Each case follows one pattern: deserialize, raise the completion event on success,
            // otherwise log the raw body and report a failure. In every case, a missing completion
            // subscriber also sends the reply down the failure branch.
            switch (tagId)
            {
                // 你没有此日志服务的菜单权限，请联系客户经理开通此权限
                case ASYNC_QYZ_USERID_TAG:
                    QyzInfoResponse qyzResponse = JsonSerializer.Deserialize<QyzInfoResponse>(receivedData);
                    // A reply counts as usable only when it parsed, success is true, data is
                    // present and a listener is attached. For example, a reply with success true
                    // but data null is logged and reported through WebErrorOccurred instead.
                    if (qyzResponse != null && qyzResponse.success && qyzResponse.data != null
                        && this.SyncQyzInfoCompleted != null)
                    {
                        this.SyncQyzInfoCompleted(this, new ServiceEventArgs<List<QyzInfo>>(qyzResponse.data));
                    }
                    else
                    {
                        // The raw body is written in full so the server's exact reply can be
                        // inspected later; FailureResponse then writes a second line with the
                        // message chosen for the user.
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_QYZ_USERID_TAG + receivedData);

                        // FailureResponse receives the parsed object, possibly null, so it can
                        // prefer the server's own message or error code over the generic busy
                        // text.
                        this.FailureResponse(qyzResponse, tagId);
                    }
                    break;
                #region 查询客户通过主键ID客户信息
                case ASYNC_GET_KHXX_BYID_TAG:
                    CustomerResponse customerResponse = JsonSerializer.Deserialize<CustomerResponse>(receivedData);
                    if (customerResponse != null && customerResponse.success && customerResponse.data != null
                        && this.SyncCustomerInfoCompleted != null)
                    {
                        this.SyncCustomerInfoCompleted(this, new ServiceEventArgs<Customer>(customerResponse.data));
                    }
                    else
                    {
                        // On failure this case still raises the completion event, with an empty
                        // Customer, before the error event. Listeners therefore always hear back
                        // and must tell an empty object from a real one.
                        if (this.SyncCustomerInfoCompleted != null)
                        {
                            this.SyncCustomerInfoCompleted(this, new ServiceEventArgs<Customer>(new Customer()));
                        }
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_GET_KHXX_BYID_TAG + receivedData);

                        this.FailureResponse(customerResponse, tagId);
                    }
                    break;
                #endregion

                #region 查询客户通过主键ID客户信息(财天状态)
                case ASYNC_GET_KHXX_HAVEZT_TAG:
                    // Here the list lives one level down, in data.list, which is what the
                    // completion event carries rather than data itself.
                    QyzInfoHaveZtResponse haveZtResponse = JsonSerializer.Deserialize<QyzInfoHaveZtResponse>(receivedData);
                    if (haveZtResponse != null && haveZtResponse.success && haveZtResponse.data != null
                        && this.SyncCustomerHaveZtInfoCompleted != null)
                    {
                        this.SyncCustomerHaveZtInfoCompleted(this, new ServiceEventArgs<List<QyzInfo>>(haveZtResponse.data.list));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_GET_KHXX_HAVEZT_TAG + receivedData);

                        this.FailureResponse(haveZtResponse, tagId);
                    }
                    break;
                #endregion 

                #region 获取初始密码验证码
                case ASYNC_GET_MESSAGE_CODE_TAG:
                    InitMsgCodeResponse msgCodeResponse = JsonSerializer.Deserialize<InitMsgCodeResponse>(receivedData);
                    // This case splits differently: any parsed reply with a listener is handled
                    // here, and only a null parse or a missing listener reaches the logging
                    // failure branch.
                    if (msgCodeResponse != null
                        && this.SyncInitMsgCodeCompleted != null)
                    {
                        // On success only the vcodeId is passed on; AsyncCheckPwdCode and
                        // AsyncResetPassword send a value under that same field name.
                        if (msgCodeResponse.success && msgCodeResponse.data != null)
                        {
                            this.SyncInitMsgCodeCompleted(this, new ServiceEventArgs<string>(msgCodeResponse.data.vcodeId));
                        }
                        else if (this.SyncInitMsgCodeWrongCompleted != null)
                        {
                            // A parsed but rejected reply is handed to the separate wrong-code
                            // event with the server's message, and is not logged. If no one
                            // listens to that event, the rejection is silently ignored.
                            this.SyncInitMsgCodeWrongCompleted(this, new ServiceEventArgs<string>(msgCodeResponse.message));
                        }
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_GET_MESSAGE_CODE_TAG + receivedData);

                        this.FailureResponse(msgCodeResponse, tagId);
                    }
                    break;
                #endregion

                #region 验证手机动态密码
                case ASYNC_CHECK_MESSAGE_CODE_TAG:
                    InitMsgCodeResponse checkCodeResponse = JsonSerializer.Deserialize<InitMsgCodeResponse>(receivedData);
                    // The whole parsed response is passed on, success or not, so the listener must
                    // inspect success and message itself.
                    if (checkCodeResponse != null && this.SyncCheckCodeCompleted != null)
                    {
                        this.SyncCheckCodeCompleted(this, new ServiceEventArgs<InitMsgCodeResponse>(checkCodeResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_CHECK_MESSAGE_CODE_TAG + receivedData);

                        this.FailureResponse(checkCodeResponse, tagId);
                    }
                    break;
                #endregion

                #region 重置密码
                case ASYNC_RESET_PASSWORD_TAG:
                    ResponseBase responseBase = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    // Like the code check, any parsed reply reaches the listener unfiltered; only
                    // a null parse or a missing listener is treated as a failure.
                    if (responseBase != null && this.SyncResetPasswordCompleted != null)
                    {
                        this.SyncResetPasswordCompleted(this, new ServiceEventArgs<ResponseBase>(responseBase));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_RESET_PASSWORD_TAG + receivedData);

                        this.FailureResponse(responseBase, tagId);
                    }
                    break;
                #endregion

                #region 日志服务兑换券列表请求
                case ASYNC_CKS_BGDLIST_TAG:
                    CksBgdResponse cksBgdResponse = JsonSerializer.Deserialize<CksBgdResponse>(receivedData);
                    // The full paged response object goes to the listener, leaving paging fields
                    // and the success flag for it to read.
                    if (cksBgdResponse != null && this.SyncCksBgdListCompleted != null)
                    {
                        this.SyncCksBgdListCompleted(this, new ServiceEventArgs<CksBgdResponse>(cksBgdResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_CKS_BGDLIST_TAG + receivedData);

                        this.FailureResponse(cksBgdResponse, tagId);
                    }
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Hook for requests that ended in an exception rather than a reply body. The log line
        /// joins prefix, short tag and message with no separator; a "timeout" on the report list
        /// logs as "DalmeVel.Services,FiscalAssistantService,listbgdtimeout".
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            // 日志写入
            // Tag id : Exception message
            // sap/ztxx/ztgl/listnotusebyqyzuserid : Bind failed, server is busy or disconnected2014/2/18 11:20:20 
            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + tagId + error.Message);

            // 服务器繁忙，请稍候重试
            if (this.WebErrorOccurred != null)
            {
                // Listeners always get the fixed busy text here, never the exception message,
                // which only goes to the log.
                this.WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
        }

        /// <summary>
        /// Picks the user-facing text for a rejected reply in three steps, each overriding the one
        /// before. The default is the busy text, then a known errCode's entry in
        /// AppData.ErrorCodes, then a non-empty server message. With errCode "E1" mapped in the
        /// table and message "x", the result is "x".
        /// </summary>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            // 服务器繁忙，请稍候重试
            if (this.WebErrorOccurred != null)
            {
                // All of the work, including the log line, happens only when someone listens to
                // WebErrorOccurred; with no listener the method does nothing.
                string errorInfo = WEB_ERROR_INFO_TAG;
                if (res != null
                    && !string.IsNullOrEmpty(res.errCode)
                    && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    // Reached only after ContainsKey succeeds, so the indexer lookup cannot fail
                    // for a missing key.
                    errorInfo = AppData.ErrorCodes[res.errCode];
                }

                if (res != null
                    && !string.IsNullOrEmpty(res.message))
                {
                    // Placed after the code lookup so that a server-supplied message always wins
                    // over the table text.
                    errorInfo = res.message;
                }

                // 日志写入
                // Tag id : Exception message
                // sap/ztxx/ztgl/listnotusebyqyzuserid : Bind failed, server is busy or disconnected2014/2/18 11:20:20 
                Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + tagId + errorInfo);

                this.WebErrorOccurred(this, new ServiceEventArgs<string>(errorInfo));
            }
        }

        #region 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// <summary>
        /// 你没有此日志服务的菜单权限，请联系客户经理开通此权限
        /// </summary>
        /// <param name="userId"></param>
        public void AsyncQyzInfo(string userId = null)
        {
            // A new manager per call keeps each request's tag separate, so concurrent requests of
            // different kinds are routed correctly. The delegate must be set before the request
            // starts, because the reply comes back through this object.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_QYZ_USERID_TAG;

            // The userId field is sent only when a non-empty value is given; a null or empty
            // argument sends an empty form.
            NameValueCollection parameters = new NameValueCollection();
            // 用户ID
            if (!string.IsNullOrEmpty(userId))
            {
                parameters.Add("userId", userId);
            }
            // The address is a plain string join, so AppData.BaseUrl must already end where the
            // path can follow. A result that is not a valid absolute URI makes the Uri constructor
            // throw before any request is sent.
            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_QYZ_USERID_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri,
                HttpClientOperation.UploadValueAsync, null,
                parameters, null, true);

            
            // Logged after the request is handed off; the entry records only that the call was
            // made, not its parameters or outcome.
            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_QYZ_USERID_TAG);
        }
        #endregion

        #region 查询客户通过主键ID客户信息(财天状态)
        /// <summary>
        /// 查询客户通过主键ID客户信息(财天状态)
        /// </summary>
        public void AsyncQyzKhxxHaveZt(string pageSize = null, string pageIndex = null, string nameOrCode = null)
        {
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_GET_KHXX_HAVEZT_TAG;

            NameValueCollection parameters = new NameValueCollection();
            // pageSize and pageIndex default to 10 and 1; a value given by the caller replaces them.
            parameters.Add("pageSize", "10");
            parameters.Add("pageIndex", "1");
            // The indexer replaces the default rather than adding to it; Add here would give the
            // key two values, "10" and "20", instead of just "20".
            if (!string.IsNullOrEmpty(pageSize))
            {
                parameters["pageSize"] = pageSize;
            }

            if (!string.IsNullOrEmpty(pageIndex))
            {
                parameters["pageIndex"] = pageIndex;
            }
            if (!string.IsNullOrEmpty(nameOrCode))
            {
                // The search filter is optional and is left out of the form entirely when empty,
                // unlike the paging fields, which are always sent.
                parameters.Add("nameOrCode", nameOrCode);
            }
            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_GET_KHXX_HAVEZT_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri,
                HttpClientOperation.UploadValueAsync, null,
                parameters, null, true);

            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_GET_KHXX_HAVEZT_TAG);
        }
        #endregion

        #region 查询客户通过主键ID客户信息
        /// <summary>
        /// 查询客户通过主键ID客户信息
        /// </summary>
        /// <param name="khxxId">客户主键ID</param>
        public void AsyncKhxxInfo(string khxxId)
        {
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_GET_KHXX_BYID_TAG;

            NameValueCollection parameters = new NameValueCollection();
            // The id is added as given, without an empty check, so an empty or null id still
            // produces a request.
            parameters.Add("khxxId", khxxId);
            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_GET_KHXX_BYID_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri,
                HttpClientOperation.UploadValueAsync, null,
                parameters, null, true);

            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_GET_KHXX_BYID_TAG);
        }
        #endregion

        #region 获取初始密码验证码
        /// <summary>
        /// 获取初始密码验证码
        /// </summary>
        public void AsyncGetInitPwdCode()
        {
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_GET_MESSAGE_CODE_TAG;

            // This is the only request sent as a download with no form values; the server alone
            // decides whose code to issue.
            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_GET_MESSAGE_CODE_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri, HttpClientOperation.DownloadStringAsync,
                 null, null, null, true);

            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_GET_MESSAGE_CODE_TAG);
        }
        #endregion

        #region 验证验证码是否正确
        /// <summary>
        /// 验证验证码是否正确
        /// </summary>
        /// <param name="vcodeId"></param>
        /// <param name="vcode"></param>
        public void AsyncCheckPwdCode(string vcodeId, string vcode)
        {
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_CHECK_MESSAGE_CODE_TAG;

            NameValueCollection parameters = new NameValueCollection();
            // Both values come from the caller: vcodeId from SyncInitMsgCodeCompleted and vcode as
            // entered, with no checks here.
            parameters.Add("vcodeId", vcodeId);
            parameters.Add("vcode", vcode);

            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_CHECK_MESSAGE_CODE_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri, HttpClientOperation.UploadValueAsync,
                 null, parameters, null, true);

            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_CHECK_MESSAGE_CODE_TAG);
        }
        #endregion

        #region 发送重置密码的信息
        /// <summary>
        /// 发送重置密码的信息
        /// </summary>
        /// <param name="vcodeId"></param>
        /// <param name="password"></param>
        public void AsyncResetPassword(string vcodeId, string password)
        {
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_RESET_PASSWORD_TAG;

            NameValueCollection parameters = new NameValueCollection();
            // The reset reuses the same vcodeId as the check step and sends the new password as a
            // plain form value.
            parameters.Add("vcodeId", vcodeId);
            parameters.Add("password", password);

            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_RESET_PASSWORD_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri, HttpClientOperation.UploadValueAsync,
                 null, parameters, null, true);

            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_RESET_PASSWORD_TAG);
        }
        #endregion

        #region 日志服务兑换券列表请求
        /// <summary>
        /// 日志服务兑换券列表请求
        /// </summary>
        /// <param name="khxxId">客户信息主键ID</param>
        /// <param name="bgdNo">报告单号</param>
        /// <param name="ckYm">财块月份</param>
        /// <param name="beginTime">开始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <param name="sbztDm">审批状态代码</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">页数</param>
        public void AsyncCksBgdList(string khxxId, string bgdNo, string ckYm, string beginTime,
            string endTime, string sbztDm = "N", int pageSize = 10, int pageIndex = 1)
        {
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            // 标签定义
            httpClientManager.TagId = ASYNC_CKS_BGDLIST_TAG;

            NameValueCollection parameters = new NameValueCollection();
            // Every filter is added even when null or empty, so the form always carries all eight
            // keys, whether blank or filled.
            parameters.Add("khxxId", khxxId);
            parameters.Add("bgdNo", bgdNo);
            parameters.Add("ckYm", ckYm);
            parameters.Add("beginTime", beginTime);
            parameters.Add("endTime", endTime);
            parameters.Add("sbztDm", sbztDm);
            // The integer paging values are turned into strings for the form; the defaults of 10
            // and 1 give "10" and "1".
            parameters.Add("pageSize", pageSize.ToString());
            parameters.Add("pageIndex", pageIndex.ToString());
            Uri targetUri = new Uri(AppData.BaseUrl + API_ASYNC_CKS_BGDLIST_TAG);
            httpClientManager.CreateHttpClientForResponse(targetUri,
                HttpClientOperation.UploadValueAsync, null,
                parameters, null, true);

            // Consistent with the other request methods, the report-list call is logged with its
            // tag only, after the request has been handed off.
            Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + LOG_ASYNC_CKS_BGDLIST_TAG);
        }
        #endregion
    }
}
