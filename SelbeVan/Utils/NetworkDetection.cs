using System.Net.NetworkInformation;

namespace SelbeVan.Utils
{
    /// <summary>
    /// 网络检测：上传发票和上传报关单之前检查互联网连接
    /// </summary>
    public static class NetworkDetection
    {
        /// <summary>
        /// Ping等待时间（毫秒）
        /// </summary>
        private const int PING_TIMEOUT = 3000;

        /// <summary>
        /// 本机是否有可用的网络连接
        /// </summary>
        public static bool IsConnectInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// 指定的IP地址能否Ping通
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        public static bool IsConnectIPAddress(string ipAddress)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(ipAddress, PING_TIMEOUT).Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                return false;
            }
        }
    }
}
