namespace DalmeVel.Services.Models
{
    /// <summary>
    /// One line of a customs declaration. Every amount, rate and quantity is kept as a string,
    /// exactly as the server sends it.
    /// </summary>
    public class CksBgd
    {
        /// <summary>
        ///  报关单号
        /// </summary>
        public string bgdNo { get; set; }

        /// <summary>
        ///  海关单据编号
        /// </summary>
        public string hgdjcNo { get; set; }

        /// <summary>
        ///  合同编号
        /// </summary>
        public string hxdNo { get; set; }

        /// <summary>
        ///  申报日期
        /// </summary>
        public string ljDate { get; set; }

        /// <summary>
        ///  商品序号
        /// </summary>
        public string spxh { get; set; }

        /// <summary>
        ///  商品编码
        /// </summary>
        public string cmcode { get; set; }

        /// <summary>
        ///  商品名称
        /// </summary>
        public string hgcmname { get; set; }

        /// <summary>
        ///  申报单位
        /// </summary>
        public string fdUnit { get; set; }

        /// <summary>
        ///  申报数量
        /// </summary>
        public string fdQnt { get; set; }

        /// <summary>
        ///  法定单位
        /// </summary>
        public string fd2Unit { get; set; }

        /// <summary>
        ///  法定数量
        /// </summary>
        public string fd2Qnt { get; set; }

        /// <summary>
        ///  成交单位
        /// </summary>
        public string cjUnit { get; set; }

        /// <summary>
        ///  成交数量
        /// </summary>
        public string cjQnt { get; set; }

        /// <summary>
        ///  成交方式
        /// </summary>
        public string cjType { get; set; }

        /// <summary>
        ///  币种
        /// </summary>
        public string ybBz { get; set; }

        /// <summary>
        ///  汇率
        /// </summary>
        public string ybJHl { get; set; }

        /// <summary>
        ///  借方金额
        /// </summary>
        public string ybAmt { get; set; }

        /// <summary>
        ///  保费币种
        /// </summary>
        public string yfBz { get; set; }

        /// <summary>
        ///  保费汇率
        /// </summary>
        public string yfHl { get; set; }

        /// <summary>
        ///  保费金额
        /// </summary>
        public string yf { get; set; }

        /// <summary>
        ///  保费类型
        /// </summary>
        public string yfType { get; set; }

        /// <summary>
        ///  保费数量
        /// </summary>
        public string yfQnt { get; set; }

        /// <summary>
        ///  佣金币种
        /// </summary>
        public string bfBz { get; set; }

        /// <summary>
        ///  佣金汇率
        /// </summary>
        public string bfHl { get; set; }

        /// <summary>
        ///  佣金金额
        /// </summary>
        public string bf { get; set; }

        /// <summary>
        ///  佣金类型
        /// </summary>
        public string bfType { get; set; }

        /// <summary>
        ///  杂费币种
        /// </summary>
        public string zfBz { get; set; }

        /// <summary>
        ///  杂费汇率
        /// </summary>
        public string zfHl { get; set; }

        /// <summary>
        ///  杂费金额
        /// </summary>
        public string zf { get; set; }

        /// <summary>
        ///  杂费类型
        /// </summary>
        public string zfType { get; set; }

        /// <summary>
        ///  报关单类型
        /// </summary>
        public string myType { get; set; }

        /// <summary>
        ///  合同单号
        /// </summary>
        public string htNo { get; set; }

        /// <summary>
        ///  申报状态
        /// </summary>
        public string sxflag { get; set; }

        /// <summary>
        ///  贸易方式
        /// </summary>
        public string tranfName { get; set; }

        /// <summary>
        ///  免税原因
        /// </summary>
        public string msYy { get; set; }

        /// <summary>
        ///  人民币金额
        /// </summary>
        public string rmbAmt { get; set; }

        /// <summary>
        ///  审核状态
        /// </summary>
        public string sbztDm { get; set; }

        /// <summary>
        ///  征免方式
        /// </summary>
        public string trafName { get; set; }

        /// <summary>
        ///  美元金额
        /// </summary>
        public string usdAmt { get; set; }

        /// <summary>
        ///  征税原因
        /// </summary>
        public string zsYy { get; set; }

        /// <summary>
        ///  FOB总价
        /// </summary>
        public string ybFob { get; set; }

        /// <summary>
        /// 商品规格型号
        /// </summary>
        public string spggxh { get; set; }
    }
}
