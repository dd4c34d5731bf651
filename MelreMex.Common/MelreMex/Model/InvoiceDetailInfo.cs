namespace MelreMex.Model
{
    /// <summary>
    /// 发票明细信息
    /// </summary>
    public class InvoiceDetailInfo
    {
        /// <summary>
        /// 标识Id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 发票Id
        /// </summary>
        public string invoiceId { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string spbm { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string spmc { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string spgg { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string spdw { get; set; }

        /// <summary>
        /// 商品税目
        /// </summary>
        public string spsm { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public string spsl { get; set; }

        /// <summary>
        /// 商品税率
        /// </summary>
        public string spslv { get; set; }

        /// <summary>
        /// 商品金额
        /// </summary>
        public string spje { get; set; }

        /// <summary>
        /// 商品税额
        /// </summary>
        public string spse { get; set; }

        /// <summary>
        /// 商品单价
        /// </summary>
        public string spdj { get; set; }

        /// <summary>
        /// 含税价标记
        /// </summary>
        public string hsjbj { get; set; }

        /// <summary>
        /// 折扣行标记
        /// </summary>
        public string zkhbj { get; set; }

        /// <summary>
        /// 代表所属编码的代码
        /// </summary>
        public string flbm { get; set; }
    }
}
