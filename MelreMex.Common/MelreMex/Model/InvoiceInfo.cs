using System.Collections.Generic;

namespace MelreMex.Model
{
    /// <summary>
    /// 发票信息
    /// </summary>
    public class InvoiceInfo
    {
        /// <summary>
        /// 发票主键Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 发票类型0:专票、2:卷票、12:通行费
        /// 特别注明0:增值税专票、2:增值税普票（纸质）、12:通行费（卷式）
        /// 保存到发票表（invoices）时专票存为 1，与客户端的发票列表一致
        /// </summary>
        public string fplx { get; set; }

        /// <summary>
        /// 购方名称
        /// </summary>
        public string gfmc { get; set; }

        /// <summary>
        /// 购方税号
        /// </summary>
        public string gfsh { get; set; }

        /// <summary>
        /// 购方地址
        /// </summary>
        public string gfdz { get; set; }

        /// <summary>
        /// 购方银行
        /// </summary>
        public string gfyh { get; set; }

        /// <summary>
        /// 开票金额(不含税金额）
        /// </summary>
        public string kpje { get; set; }

        /// <summary>
        /// 开票税率
        /// </summary>
        public string kpsl { get; set; }

        /// <summary>
        /// 开票税额
        /// </summary>
        public string kpse { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }

        /// <summary>
        /// 领用人
        /// </summary>
        public string skr { get; set; }

        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr { get; set; }

        /// <summary>
        /// 开票人
        /// </summary>
        public string kpr { get; set; }

        /// <summary>
        /// 密文（货运专票）
        /// </summary>
        public string mw { get; set; }

        /// <summary>
        /// 销方名称
        /// </summary>
        public string xfmc { get; set; }

        /// <summary>
        /// 销方税号
        /// </summary>
        public string xfsh { get; set; }

        /// <summary>
        /// 销方地址
        /// </summary>
        public string xfdz { get; set; }

        /// <summary>
        /// 销方银行
        /// </summary>
        public string xfyh { get; set; }

        /// <summary>
        /// 开票机号
        /// </summary>
        public string kpjh { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }

        /// <summary>
        /// 作废标志；0-正常；1-作废
        /// </summary>
        public string zfbz { get; set; }

        /// <summary>
        /// 清单标志
        /// </summary>
        public string qdbz { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string billCode { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createdDate { get; set; }

        /// <summary>
        /// 发票状态；0-未处理；1-处理中；2-处理成功；3-处理失败
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 提取时间
        /// </summary>
        public string extractedDate { get; set; }

        /// <summary>
        /// 发票明细
        /// </summary>
        public List<InvoiceDetailInfo> invoiceList { get; set; }
    }
}
