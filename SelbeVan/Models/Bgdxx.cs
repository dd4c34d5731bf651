namespace SelbeVan.Models
{
    /// <summary>
    /// Export declaration row. Amounts, fees, the FOB value and both bounds of the shipping period
    /// are held as raw strings. Nothing here checks number or date format, or that Kssj comes
    /// before Jssj. Any of them may be null.
    /// </summary>
    public class Bgdxx
    {
        /// <summary>
        ///  Id
        /// </summary>
        public int XhId { get; set; }

        /// <summary>
        ///  报关单号
        /// </summary>
        public string BgdNo { get; set; }

        /// <summary>
        ///  为出运日起时间
        /// </summary>
        public string Kssj { get; set; }

        /// <summary>
        ///  为出运止时间
        /// </summary>
        public string Jssj { get; set; }

        /// <summary>
        ///  立即时间
        /// </summary>
        public string LjDate { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Spmc { get; set; }

        /// <summary>
        ///  成交类型 
        /// </summary>
        public string CjType { get; set; }

        /// <summary>
        /// 原币币种
        /// </summary>
        public string YbBz { get; set; }

        /// <summary>
        ///  原币金额
        /// </summary>
        public string YbAmt { get; set; }

        /// <summary>
        /// 运费
        /// </summary>
        public string Yf { get; set; }

        /// <summary>
        /// 保费
        /// </summary>
        public string Bf { get; set; }

        /// <summary>
        /// 杂费
        /// </summary>
        public string Zf { get; set; }

        /// <summary>
        /// 原币离岸价
        /// </summary>
        public string YbFob { get; set; }

        /// <summary>
        /// 数据上报状态代码
        /// </summary>
        public string SbztDm { get; set; }
    }
}
