/*
 * Logs on with a user name and password. Logon posts a salted MD5 ciphertext and the channel name
 * asynchronously. The HTTP manager later calls back ReceiveResponse or HandleFailureResponse on
 * this object, which acts as its delegate. The user name is kept in a field between the request
 * and the reply, because AppData.UserName is set together with the token only once the reply
 * arrives. LoginCompleted is raised only when the reply reports success and carries data; every
 * other outcome is only logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DalmeVel.Utilities;

namespace MelreMex.NetworkService
{
    /// <summary>
    /// 登录服务：以保存的用户登录服务端，取得令牌
    /// </summary>
    public class LogonService : IHttpClientDelegate
    {
        private const string API_LOGON_TAG = "sdp/yhxx/yhgl/userauthentication";
        private const string LOGON_TAG = "userauthentication";
        private const string CHANNEL = "CHANNEL_SAP_WINDOWS_ENTERPRISE";

        /// <summary>
        /// 登录成功的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> LoginCompleted;

        /// <summary>
        /// Set by Logon and read by ReceiveResponse. A second Logon made before the first reply
        /// arrives replaces it.
        /// </summary>
        private string loginName;

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="loginName">用户名</param>
        /// <param name="password">密码</param>
        public void Logon(string loginName, string password)
        {
            this.loginName = loginName;

            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            // This tag is the value that the delegate callbacks receive as tagId.
            httpRequest.TagId = LOGON_TAG;

            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("ciphertext", GetCiphertext(loginName, password));
            postParam.Add("channel", CHANNEL);

            httpRequest.CreateHttpClientForResponse(new Uri(AppData.BaseUrl + API_LOGON_TAG), HttpClientOperation.UploadValueAsync, null, postParam, null, false);
        }

        /// <summary>
        /// 登录密文：用户名、加密盐和加盐密码的MD5
        /// </summary>
        public static string GetCiphertext(string loginName, string password)
        {
            // The hash is built in two rounds. First the salt is prefixed to the password and
            // hashed. Then the user name, the salt and that hash are joined and hashed again, and
            // the result is sent as the ciphertext.
            string passwordHash = Util.GetMd5Hash(AppData.Salt + password);
            return Util.GetMd5Hash(loginName + AppData.Salt + passwordHash);
        }

        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            LogonResponse res = JsonSerializer.Deserialize<LogonResponse>(receivedData);
            if (res != null && res.success && res.data != null)
            {
                AppData.Token = res.data.token;
                AppData.UserName = loginName;
                if (LoginCompleted != null)
                {
                    // The event carries an empty string; the token and user name are read from
                    // AppData.
                    LoginCompleted(this, new ServiceEventArgs<string>(string.Empty));
                }
            }
            else
            {
                Util.WriteLog("登录失败：" + receivedData);
            }
        }

        public void HandleFailureResponse(Exception error, string tagId)
        {
            Util.WriteLog("登录失败：" + error.Message);
        }
    }
}
