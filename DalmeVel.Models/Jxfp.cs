using System.Collections.Generic;
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    /// <summary>
    /// Amounts and rates are strings, so the totals jeHj and seHj are not checked against the sum
    /// of mxList here.
    /// </summary>
    public class Jxfp
    {
        /// <summary>
        /// 账套Id
        /// </summary>
        public string ztZtxxId { get; set; }
        /// <summary>
        /// 销方名称
        /// </summary>
        public string xfMc { get; set; }
        /// <summary>
        /// 所属期间
        /// </summary>
        public string ssQj { get; set; }
        /// <summary>
        /// 税额(总合)
        /// </summary>
        public string seHj { get; set; }
        /// <summary>
        /// 明细List
        /// </summary>
        public List<MxList> mxList { get; set; }
        /// <summary>
        /// 销方识别号
        /// </summary>
        public string xfSbh { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fpHm { get; set; }
        /// <summary>
        /// 金额(总合) 
        /// </summary>
        public string jeHj { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpDm { get; set; }
        /// <summary>
        /// 开票日期 格式：yyyy-MM-dd
        /// </summary>
        public string fpDate { get; set; }
        /// <summary>
        /// 认证期间
        /// </summary>
        public string rzQj { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get; set; }
        /// <summary>
        /// 发票类型
        /// </summary>
        public string fplxCode { get; set; }
        /// <summary>
        /// 承运方往来单位ID
        /// </summary>
        public string cyfWldwId { get; set; }
        /// <summary>
        /// 销方往来单位ID
        /// </summary>
        public string xfWldwId { get; set; }
        /// <summary>
        /// 扎账结转类型  发的时候传空 
        /// </summary>
        public string jzjtLx { get; set; }
        /// <summary>
        /// 认证状态
        /// </summary>
        public string rzZt { get; set; }
        /// <summary>
        /// 抵扣期间  发的时候给 “”
        /// </summary>
        public string dkQj { get; set; }
        /// <summary>
        /// 是否可删除的状态 “Y” or “N”
        /// </summary>
        public string canDelete { get; set; }
        /// <summary>
        /// 录入类型 发的时传空
        /// </summary>
        public string lrLx { get; set; }
    }

    /// <summary>
    /// One invoice line. An empty fpJxId marks the line as new, so do not fill it in for lines that
    /// have not been saved.
    /// </summary>
    public class MxList
    {
        /// <summary>
        /// 信息id，为空时，意味着这个明细是新增的
        /// </summary>
        public string fpJxId { get; set; }
        /// <summary>
        /// 科目Id,
        /// </summary>
        public string ztChxxId { get; set; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string chMc { get; set; }
        /// <summary>
        /// 计量单位 “”
        /// </summary>
        public string jldw { get; set; }
        /// <summary>
        /// 单价“”
        /// </summary>
        public string dj { get; set; }
        /// <summary>
        /// 数量 “0.0”
        /// </summary>
        public string num { get; set; }
        /// <summary>
        /// 金额 “”
        /// </summary>
        public string je { get; set; }
        /// <summary>
        /// 税率“0.0”
        /// </summary>
        public string sl { get; set; }
        /// <summary>
        /// 税额“0.0”
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// 货物劳务类型“”
        /// </summary>
        public string hwlxCode { get; set; }
        /// <summary>
        /// 次序 “001”
        /// </summary>
        public string sortNo { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggXh { get; set; }
        /// <summary>
        /// 价税合计
        /// </summary>
        public string jshj { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
    }
}
