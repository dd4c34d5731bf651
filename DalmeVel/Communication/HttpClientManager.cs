/*
 * Sends one request of three kinds (string upload, plain download or name-value upload) and
 * reports the outcome asynchronously through HttpClientDelegate, tagged with TagId and, for
 * replies, with the paramId list. On a token-bearing request, a successful reply is first checked
 * for the two expired-session codes. On a match a login starts; if it succeeds, the same request
 * is rebuilt and sent again through the retry closure, otherwise the expired reply goes to the
 * delegate. Failures are logged and passed to the delegate without retry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DalmeVel.Models;
using DalmeVel.Services;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;

namespace DalmeVel.Communication
{
    /// <summary>
    /// 统一接入：发出请求，结果或失败经 IHttpClientDelegate 带 TagId 交回调用方
    /// </summary>
    internal class HttpClientManager
    {
        #region 属性

        /// <summary>
        /// Each call replaces this with a fresh client, so the field holds only the client built by
        /// the latest call.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// This is read when a reply or failure arrives, not when the request is made, so changing
        /// it while a request is in flight changes the tag that request reports.
        /// </summary>
        public string TagId { get; set; }

        /// <summary>
        /// When this is null, replies and failures are dropped, and failures are not logged either.
        /// </summary>
        public IHttpClientDelegate HttpClientDelegate { get; set; }

        #endregion

        /// <summary>
        /// 统一接入发送请求方法
        /// </summary>
        /// <param name="uri">统一接入地址</param>
        /// <param name="operation">操作类型</param>
        /// <param name="data">上传数据包</param>
        /// <param name="collection">表单参数集</param>
        /// <param name="paramId">复合参数Id集</param>
        /// <param name="isTokenNeed">是否需要用令牌，未登陆前获取token不需要使用AppData.Token令牌，true 需要；false 不需要</param>
        /// <returns></returns>
        public bool CreateHttpClientForResponse(Uri uri, HttpClientOperation operation, string data = null, NameValueCollection collection = null, List<string> paramId = null, bool isTokenNeed = true)
        {
            using (this.httpClient = new HttpClient(HttpClient.HttpClientMode.SAP))
            {
                switch (operation)
                {
                    case HttpClientOperation.UploadStringAsync:
                        {
                            this.httpClient.UploadStringCompleted += (sender, e) =>
                            {
                                if (e.Error == null)
                                {
                                    // The retry closure repeats this same call with the captured
                                    // arguments, so the re-sent request gets a fresh HttpClient
                                    // and reads AppData.Token again, picking up the token from the
                                    // new login.
                                    HandleResponse(e.Result, paramId, isTokenNeed,
                                        () => CreateHttpClientForResponse(uri, HttpClientOperation.UploadStringAsync, data, null, paramId, isTokenNeed));
                                }
                                else
                                {
                                    HandleFailure(uri, e.Error);
                                }
                            };
                            // With isTokenNeed false, no token header is sent and HandleResponse
                            // skips the expired-session check.
                            if (isTokenNeed)
                            {
                                this.httpClient.Headers["token"] = AppData.Token;
                            }
                            this.httpClient.UploadStringAsync(uri, data);
                            break;
                        }

                    case HttpClientOperation.DownloadStringAsync:
                        {
                            this.httpClient.DownloadStringCompleted += (sender, e) =>
                            {
                                if (e.Error == null)
                                {
                                    HandleResponse(e.Result, paramId, isTokenNeed,
                                        () => CreateHttpClientForResponse(uri, HttpClientOperation.DownloadStringAsync, data, null, paramId, isTokenNeed));
                                }
                                else
                                {
                                    HandleFailure(uri, e.Error);
                                }
                            };
                            if (isTokenNeed)
                            {
                                this.httpClient.Headers["token"] = AppData.Token;
                            }
                            this.httpClient.DownloadStringAsync(uri);
                            break;
                        }
                    case HttpClientOperation.UploadValueAsync:
                        {
                            this.httpClient.UploadValuesCompleted += (sender, e) =>
                            {
                                if (e.Error == null)
                                {
                                    // UploadValues returns raw bytes, which are decoded as UTF-8
                                    // so the delegate gets a string as in the other cases. Its
                                    // retry passes collection where the other two pass data.
                                    HandleResponse(System.Text.Encoding.UTF8.GetString(e.Result), paramId, isTokenNeed,
                                        () => CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, collection, paramId, isTokenNeed));
                                }
                                else
                                {
                                    HandleFailure(uri, e.Error);
                                }
                            };
                            if (isTokenNeed)
                            {
                                this.httpClient.Headers["token"] = AppData.Token;
                            }
                            this.httpClient.UploadValuesAsync(uri, collection);
                            break;
                        }
                    // Any other operation sends nothing, so neither handler runs and the delegate
                    // is never called.
                    default:
                        break;
                }
            }
            // Results arrive only through HttpClientDelegate.
            return false;
        }

        /// <summary>
        /// 请求成功：令牌过期时重新登录后重发，否则交给调用方
        /// </summary>
        private void HandleResponse(string result, List<string> paramId, bool isTokenNeed, Action retry)
        {
            if (this.HttpClientDelegate == null)
            {
                return;
            }
            // Each JSON null becomes "", while string values are kept as they are.
            string receivedData = JsonSerializer.NullToEmpty(result);
            // The delegate gets the reply here unless a login was started. In that case it hears
            // back only through the login handlers: either the retried request's reply or this
            // expired reply.
            if (!(isTokenNeed && IsTokenInvalid(receivedData, retry, paramId)))
            {
                this.HttpClientDelegate.ReceiveResponse(receivedData, this.TagId, paramId);
            }
        }

        /// <summary>
        /// 请求失败：记录日志并交给调用方，不重试
        /// </summary>
        private void HandleFailure(Uri uri, Exception error)
        {
            if (this.HttpClientDelegate != null)
            {
                Logger.WriteLog(LogLevel.Error, uri.AbsolutePath + "," + error.Message);
                this.HttpClientDelegate.HandleFailureResponse(error, this.TagId);
            }
        }

        /// <summary>
        /// Returns true when the server reports one of the two expired-session codes, after
        /// starting a login with the user of this session; the request is sent again once that
        /// login succeeds, otherwise the expired reply goes to the caller.
        /// </summary>
        private bool IsTokenInvalid(string json, Action retry, List<string> paramId)
        {
            bool loginStarted = false;

            ResponseBase response = JsonSerializer.Deserialize<ResponseBase>(json);
            // A reply counts as expired only when it deserializes, reports success false and
            // carries errCode 00020000005 or 00020000008. For example, success true with errCode
            // 00020000005 still goes straight to the caller.
            if (response != null && !response.success && !string.IsNullOrEmpty(response.errCode))
            {
                if (response.errCode == "00020000005" || response.errCode == "00020000008")
                {
                    LoginService logon = new LoginService();
                    // If this is null, the login below uses AppData.PassWord and passes false for
                    // remember-password.
                    User user = logon.GetCurrentUserByID();
                    logon.LoginCompleted += (sender, e) =>
                    {
                        // An empty or null Result counts as success. Any other text means the
                        // login failed, and the original expired reply is handed on.
                        if (string.IsNullOrEmpty(e.Result))
                        {
                            Logger.WriteLog(LogLevel.Info, "登录成功。");
                            // The re-sent request goes through the same check, so another expired
                            // reply starts another login.
                            retry();
                        }
                        else
                        {
                            this.HttpClientDelegate.ReceiveResponse(json, this.TagId, paramId);
                        }
                    };
                    // A web error during login also ends with the expired reply going to the
                    // delegate, so the caller sees the original error code rather than the login
                    // failure.
                    logon.WebErrorOccurred += (sender, e) =>
                    {
                        this.HttpClientDelegate.ReceiveResponse(json, this.TagId, paramId);
                    };

                    // Logs on with the name of this session and its password, or, where this
                    // process never logged on itself (the service hands on only name and token),
                    // the password saved for that user; the remember-password choice is kept.
                    // A token refresh is not a first logon, so Debut stays as it was.
                    bool debut = LoginService.Debut;
                    string password = string.IsNullOrEmpty(AppData.PassWord) && user != null ? LoginService.Decrypt(user.Password) : AppData.PassWord;
                    logon.LoginAsync(AppData.UserName, password, user != null && user.IsRememberPassword == "0");
                    LoginService.Debut = debut;

                    // This is set as soon as the login is started, before it completes, so
                    // HandleResponse skips its own delivery while the outcome is still pending.
                    loginStarted = true;
                }
            }

            return loginStarted;
        }
    }
}
