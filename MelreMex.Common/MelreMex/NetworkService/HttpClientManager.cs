/*
 * Sends one asynchronous request per call and hands the outcome to an IHttpClientDelegate, tagged
 * with TagId. It supports three operations: upload a string, download a string, or upload form
 * values. For each one, a completion handler is attached, the token header is optionally added,
 * and then the send starts. When a reply arrives, JSON nulls are turned into empty strings. An
 * expired-session reply starts a re-login through IsTokenInvalid and sends the same request again
 * once that login completes. Any other reply goes to ReceiveResponse. Transport errors are logged
 * and passed to HandleFailureResponse.
 */
using MelreMex.Model;
using MelreMex.Sqlite;
using DalmeVel.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace MelreMex.NetworkService
{
    class HttpClientManager
    {
        #region 属性

        /// <summary>
        /// Holds the client of the most recent call, so the login callback in IsTokenInvalid sets
        /// the new token on that client.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// Returned to the delegate with every callback, so one delegate can tell which of its
        /// requests a reply belongs to.
        /// </summary>
        public string TagId { get; set; }

        /// <summary>
        /// When this is null, the completion handlers do nothing at all: no delivery and no
        /// logging, not even on error.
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
        public bool CreateHttpClientForResponse(Uri uri, HttpClientOperation operation, string data = null, NameValueCollection collection = null, List<string> paramId=null, bool isTokenNeed = true)
        {
            bool isSuccessful = false;
            // Each call builds a new client and also stores it in httpClient, replacing any client
            // left from an earlier call on this manager.
            using (HttpClient client = this.httpClient = new HttpClient())
            {
                // Any other operation value sends nothing and raises no callback.
                switch (operation)
                {                
                    case HttpClientOperation.UploadStringAsync:
                        {
                            // The handler is attached before the send starts, so the completion
                            // event cannot be missed.
                            this.httpClient.UploadStringCompleted += (sender, e) =>
                            {
                                if (this.HttpClientDelegate != null)
                                {
                                    if (e.Error == null)
                                    {
                                        // Each JSON null becomes "", while string values are kept
                                        // as they are.
                                        string receivedData = JsonSerializer.NullToEmpty(e.Result);
                                        // A token-expiry reply triggers a re-login, and once it has
                                        // completed a fresh request with the same arguments; the
                                        // retried request reads AppData.Token when it is built.
                                        // The form collection is passed as null on this retry,
                                        // which is harmless for string uploads since they send
                                        // data only.
                                        if (isTokenNeed && IsTokenInvalid(receivedData, () => CreateHttpClientForResponse(uri, HttpClientOperation.UploadStringAsync, data, null, paramId, isTokenNeed)))
                                        {
                                            // The request is sent again by the login's completion.
                                        }
                                        else
                                        {
                                            // paramId comes back unchanged, so callers can pass
                                            // their own identifiers through to the response.
                                            this.HttpClientDelegate.ReceiveResponse(receivedData, this.TagId, paramId);
                                        }
                                    }
                                    else
                                    {
                                        // The log entry holds only the request path and the error
                                        // message, not the request body.
                                        Util.WriteLog(uri.AbsolutePath + "," + e.Error.Message);
                                        this.HttpClientDelegate.HandleFailureResponse(e.Error, this.TagId);
                                    }
                                }
                            };
                            // The token is read here, when the request is sent, not when the
                            // handler runs. A retry after re-login therefore builds a new request
                            // that picks up the refreshed AppData.Token.
                            if (isTokenNeed) {
                                this.httpClient.Headers["token"] = AppData.Token;
                            }
                            // The string is sent with WebClient's default upload method, POST,
                            // under the form content type set in HttpClient.
                            this.httpClient.UploadStringAsync(uri, data);
                            break;
                        }

                    case HttpClientOperation.DownloadStringAsync:
                        {
                            this.httpClient.DownloadStringCompleted += (sender, e) =>
                            {
                                if (this.HttpClientDelegate != null)
                                {
                                    if (e.Error == null)
                                    {
                                        string receivedData = JsonSerializer.NullToEmpty(e.Result);
                                        if (isTokenNeed && IsTokenInvalid(receivedData, () => CreateHttpClientForResponse(uri, HttpClientOperation.DownloadStringAsync, data, null, paramId, isTokenNeed)))
                                        {
                                            // The request is sent again by the login's completion.
                                        }
                                        else
                                        {
                                            this.HttpClientDelegate.ReceiveResponse(receivedData, this.TagId, paramId);
                                        }
                                    }
                                    else
                                    {
                                        Util.WriteLog(uri.AbsolutePath + "," + e.Error.Message);
                                        this.HttpClientDelegate.HandleFailureResponse(e.Error, this.TagId);
                                    }
                                }
                            };
                            if (isTokenNeed)
                            {
                                this.httpClient.Headers["token"] = AppData.Token;
                            }
                            // A download sends no body, so the data argument is ignored for this
                            // operation.
                            this.httpClient.DownloadStringAsync(uri);
                            break;
                        }
                    case HttpClientOperation.UploadValueAsync:
                        {
                            this.httpClient.UploadValuesCompleted += (sender, e) =>
                            {
                                if (this.HttpClientDelegate != null)
                                {
                                    if (e.Error == null)
                                    {
                                        // WebClient returns the form upload's reply as bytes,
                                        // which are decoded as UTF-8 before the JSON is
                                        // normalised.
                                        string receivedData = JsonSerializer.NullToEmpty(System.Text.Encoding.UTF8.GetString(e.Result));
                                        // The retry repeats the form upload with the same
                                        // collection and a null data string, because form uploads
                                        // send only the collection.
                                        if (isTokenNeed && IsTokenInvalid(receivedData, () => CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, collection, paramId, isTokenNeed)))
                                        {
                                            // The request is sent again by the login's completion.
                                        }
                                        else
                                        {
                                            this.HttpClientDelegate.ReceiveResponse(receivedData, this.TagId, paramId);
                                        }
                                    }
                                    else
                                    {
                                        Util.WriteLog(uri.AbsolutePath + "," + e.Error.Message);

                                        this.HttpClientDelegate.HandleFailureResponse(e.Error, this.TagId);
                                    }
                                }
                            };
                            if (isTokenNeed)
                            {
                                this.httpClient.Headers["token"] = AppData.Token;
                            }
                            this.httpClient.UploadValuesAsync(uri, collection);
                            break;
                        }
                    default:
                        break;
                }
            }
            return isSuccessful;
        }

        /// <summary>
        /// Returns true when the server reports one of the two expired-session codes, after
        /// starting a login with the last stored user; retry runs once that login has completed.
        /// </summary>
        private bool IsTokenInvalid(string json, Action retry) {
            // Stays false unless a re-login is actually started, so the caller delivers every
            // other reply normally.
            bool isLoginStarted = false;

            // If the reply does not deserialise, response is null and the method returns false.
            // The raw text then still reaches ReceiveResponse.
            ResponseBase response = JsonSerializer.Deserialize<ResponseBase>(json);
            // Only failed replies that carry a non-empty error code are examined.
            if (response != null && !response.success && !string.IsNullOrEmpty(response.errCode)) {
                // Only these two codes start a re-login; a failed reply with any other code is
                // delivered to the delegate as it is.
                if (response.errCode == "00020000005" || response.errCode == "00020000008") {
                    // Uses the user with the latest LastDate. With no stored user, GetLastUser
                    // returns a UserInfo whose fields are all null, and that is what reaches the
                    // login call below.
                    UserInfo user = DALSQLiteFactory.Instance.CreateUserStorageInstance().GetLastUser();
                    LogonService logon = new LogonService();
                    // Subscribed before Logon is called, so a login that completes at once is
                    // still observed.
                    logon.LoginCompleted += (sender, e) =>
                    {
                        Util.WriteLog("登录成功。");
                        // Updates the stored client's header. The retry builds its own client,
                        // which reads AppData.Token again.
                        this.httpClient.Headers["token"] = AppData.Token;
                        // The request is sent again only now, so it carries the new token.
                        retry();
                    };
                    
                    // The stored password is decrypted before it is sent to the login.
                    logon.Logon(user.LoginName, Util.Decrypt(user.Password));

                    // True as soon as the login has started, not when it succeeds. The caller then
                    // delivers nothing for this reply. If LoginCompleted is never raised, the
                    // original request gets no callback at all.
                    isLoginStarted = true;
                }
            }

            return isLoginStarted;
        }
    }

}
