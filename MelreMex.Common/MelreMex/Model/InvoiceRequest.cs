using System.Collections.Generic;

namespace MelreMex.Model
{
    /// <summary>
    /// 发票传输信息
    /// </summary>
    public class InvoiceRequest
    {
        /// <summary>
        /// 主数据Id
        /// </summary>
        public string ztZtxxId { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpDm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fpHm { get; set; }

        /// <summary>
        /// 发票类型
        /// vatinv--VAT Invoice;增值税发票系统中为02
        /// blueinv--Blue Invoice;增值税发票系统中为0
        /// redinv--Red Invoice;增值税发票系统中为12
        /// goods--Goods;机动车销售统一发票（增值税发票系统中为03）
        /// fwoil--Forwarding Oil;货运发票（增值税发票系统中为14）
        /// addedtaxanother--Added Tax another;增值税电子 普 通 发票（发票系统中为08）
        /// receivable--Receivable;应收类单据
        /// publicreceipt--Public Receipt;财政票据
        /// bluenovatnotax--Blue Novat And No Tax;普通发票（电子或纸质）（发票系统中为4）
        /// </summary>
        public string fplxCode { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string fpDate { get; set; }

        /// <summary>
        /// 金额合计
        /// </summary>
        public string jeHj { get; set; }

        /// <summary>
        /// 税额合计
        /// </summary>
        public string seHj { get; set; }

        /// <summary>
        /// 价税合计类型
        /// 0：不含税（金额+税额） 1：含税（金额 = 金额 + 税额）
        /// </summary>
        public string jzjtLx { get; set; }

        /// <summary>
        /// 录入类型
        /// 0:默认 1：表单拍照录入 2：EXCEL导入
        /// 3：财务报表导出 4：普通发票导入 5：增值税发票导入
        /// </summary>
        public string lrLx { get; set; }

        /// <summary>
        /// 所属期
        /// </summary>
        public string ssQj { get; set; }

        /// <summary>
        /// 发票份数
        /// </summary>
        public int fpCnt { get; set; }

        /// <summary>
        /// 购方名称
        /// </summary>
        public string gfMc { get; set; }

        /// <summary>
        /// 购方税号
        /// </summary>
        public string gfSbh { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int pageIndex { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 单据的借贷记主数据Id
        /// </summary>
        public string djDjxxId { get; set; }

        /// <summary>
        /// 单头单号
        /// </summary>
        public string ztdh { get; set; }

        /// <summary>
        /// 凭证编号，保存时返回的凭证编号
        /// </summary>
        public string pzNo { get; set; }

        /// <summary>
        /// 发票类型集合
        /// </summary>
        public List<string> fplxList { get; set; }

        /// <summary>
        /// 销方税号
        /// </summary>
        public string xfSbh { get; set; }

        /// <summary>
        /// 销方名称
        /// </summary>
        public string xfMc { get; set; }

        /// <summary>
        /// 作废状态
        /// </summary>
        public string zfZt { get; set; }

        /// <summary>
        /// 发票明细传输信息集合
        /// </summary>
        public List<InvoiceDetailRequest> mxList { get; set; }
    }
}
