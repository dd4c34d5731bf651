namespace MelreMex.Model
{
    /// <summary>
    /// 客户端提取信息传输
    /// </summary>
    public class LastExtractionRequest
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get; set; }

        /// <summary>
        /// 会计所属期
        /// </summary>
        public string kjQj { get; set; }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public string locaVersion { get; set; }

        /// <summary>
        /// 开票软件类型
        /// </summary>
        public string kprjLx { get; set; }
    }
}
