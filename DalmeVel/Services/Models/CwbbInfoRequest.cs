namespace DalmeVel.Services.Models
{
    /// <summary>
    /// 财务会计报表
    /// </summary>
    public class CwbbInfoRequest
    {
        /// <summary>
        /// 财务会计报表
        /// </summary>
        public string hdZt { get; set; }
        /// <summary>
        ///  财务报表类型
        /// </summary>
        public string cwbblxCode { get; set; }
        /// <summary>
        /// 核定类型
        /// </summary>
        public string hdlxCode { get; set; }
    }
}
