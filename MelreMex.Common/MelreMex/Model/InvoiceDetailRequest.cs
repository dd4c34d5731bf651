namespace MelreMex.Model
{
    /// <summary>
    /// 发票明细传输信息
    /// </summary>
    public class InvoiceDetailRequest
    {
        /// <summary>
        /// 标识Id
        /// </summary>
        public string ztChxxId { get; set; }

        /// <summary>
        /// 货物至服务名称（发票明细项目名称）
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 车船名称
        /// </summary>
        public string chMc { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string jldw { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public string dj { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 不含税金额（原名金额）
        /// </summary>
        public string je { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string se { get; set; }

        /// <summary>
        /// 货物劳务类型
        /// </summary>
        public string hwlxCode { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public string sortNo { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggXh { get; set; }

        /// <summary>
        /// 所属发票类目代码
        /// </summary>
        public string ssflCode { get; set; }

        /// <summary>
        /// 所属发票类目版本
        /// </summary>
        public string ssflVersion { get; set; }
    }
}
