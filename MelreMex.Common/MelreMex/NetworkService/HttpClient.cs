/*
 * Wraps WebClient with this server's fixed settings: UTF-8 text, a form-encoded content type, and
 * channel and userName headers. The userName header is copied from AppData.UserName at
 * construction, so a later change to it does not reach an existing client.
 */
using System.Text;

namespace MelreMex.NetworkService
{
    class HttpClient : System.Net.WebClient
    {
        private string userName = string.Empty;
        private string channel = "CHANNEL_SAP_WINDOWS_ENTERPRISE";

        public HttpClient()
        {
            userName = AppData.UserName;
            
            this.Encoding = System.Text.Encoding.UTF8;
            this.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            this.Headers["channel"] = this.channel;
            this.Headers["userName"] = this.userName;
        }
    }
}
