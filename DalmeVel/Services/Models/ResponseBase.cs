namespace DalmeVel.Services.Models
{
    /// <summary>
    /// 响应包
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        ///  错误代码
        /// </summary>
        public string errCode { get; set; }

        /// <summary>
        /// Base fields shared by every server reply; subclasses add a typed data member.
        /// </summary>
        public string message { get; set; }

        public string operateCode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }
    }
}
