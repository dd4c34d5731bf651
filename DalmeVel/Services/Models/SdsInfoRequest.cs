namespace DalmeVel.Services.Models
{
    /// <summary>
    /// 请求表体传输实体
    /// </summary>
    public class SdsInfoRequest
    {
        /// <summary>
        /// 核定期间
        /// </summary>
        public string hdZt { get; set; }
        /// <summary>
        /// 申报周期
        /// </summary>
        public string sbzqCode { get; set; }
        /// <summary>
        /// 纳税人类别
        /// </summary>
        public string nsrsflbCode { get; set; }
        /// <summary>
        /// 征收方式
        /// </summary>
        public string zsfsCode { get; set; }
        /// <summary>
        /// 预缴方式
        /// </summary>
        public string yjfsCode { get; set; }
        /// <summary>
        /// 内部类别
        /// </summary>
        public string nblbCode { get; set; }
        /// <summary>
        /// 是否高新技术企业
        /// </summary>
        public string sfhzjnqyCode { get; set; }
        /// <summary>
        /// 境外所得已纳税款抵扣方法
        /// </summary>
        public string jwsdynskdkffCode { get; set; }
        /// <summary>
        ///  高新技术企业类型
        /// </summary>
        public string hzjnqylxCode { get; set; }
        /// <summary>
        /// 集团总机构核定征收方式
        /// </summary>
        public string hdzsffCode { get; set; }
        /// <summary>
        /// 按年计算按收入额或成本费用的计算方式
        /// </summary>
        public string ynssdejsfsCode { get; set; }
        /// <summary>
        ///  核定类型
        /// </summary>
        public string hdlxCode { get; set; }
        /// <summary>
        /// 征收类型
        /// </summary>
        public string szlxCode { get; set; }

    }
}
