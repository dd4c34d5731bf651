/*
 * A WebClient set up for UTF-8 form posts that adds a channel header and the current user's name
 * to its requests.
 */
using DalmeVel.Services;

namespace DalmeVel.Communication
{
    /// <summary>
    /// 带渠道、用户名请求头的 WebClient
    /// </summary>
    internal class HttpClient : System.Net.WebClient
    {
        /// <summary>
        /// 请求渠道
        /// </summary>
        public enum HttpClientMode
        {
            /// <summary>
            /// SAP Windows 企业客户端渠道
            /// </summary>
            SAP,
        }

        private string userName = string.Empty;
        private string channel = "CHANNEL_SAP_WINDOWS_ENTERPRISE";

        public HttpClient(HttpClientMode mode)
        {
            // The user name is read only once, here, so a client created before AppData.UserName
            // is set keeps the earlier value.
            userName = AppData.UserName;

            this.Encoding = System.Text.Encoding.UTF8;
            this.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            this.Headers["channel"] = this.channel;
            this.Headers["userName"] = this.userName;
        }
    }
}
