namespace MelreMex.NetworkService
{
    /// <summary>
    /// 服务端返回数据基类信息
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public string errCode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 登陆后token码
        /// </summary>
        public string operateCode { get; set; }

        /// <summary>
        /// 登陆是否成功标记
        /// </summary>
        public bool success { get; set; }
    }

    /// <summary>
    /// 服务端返回数据登陆信息
    /// </summary>
    public class LogonResponse : ResponseBase
    {
        /// <summary>
        /// 登陆身份验证
        /// </summary>
        public Data data { get; set; }

        /// <summary>
        /// 登陆身份验证数据
        /// </summary>
        public class Data
        {
            /// <summary>
            /// 登陆成功后令牌
            /// </summary>
            public string token { get; set; }

            
            /// <summary>
            /// 登陆用户所属企业名称
            /// </summary>
            public string mtNo { get; set; }

            /// <summary>
            /// Only token is read by this program; the other members are carried as the server
            /// returns them.
            /// </summary>
            public string userId { get; set; }
        }
    }


}
