using System.Xml.Serialization;

namespace DalmeVel.Models
{
    /// <summary>
    /// 账套信息类
    /// </summary>
    public class Ztinfo
    {
        /// <summary>
        /// 账套Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 客户Id
        /// </summary>
        public string khxxId { get; set; }
        /// <summary>
        /// 账套名称
        /// </summary>
        public string ztMc { get; set; }
        /// <summary>
        /// 是否是默认账套。1:默认账套，N:非默认账套
        /// </summary>
        public string isDefault { get; set; }
        /// <summary>
        /// 会计制度Id
        /// </summary>
        public string kjzdCode { get; set; }
        /// <summary>
        /// 启用期间
        /// </summary>
        public string qyQj { get; set; }
        /// <summary>
        /// 账套状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 账套是否删除
        /// </summary>
        public string isDelete { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string khMc { get; set; }
        /// <summary>
        /// 是否开启往来核算
        /// </summary>
        public string wlhsEnable { get; set; }
        /// <summary>
        /// 账套创建年份
        /// </summary>
        public string createYear { get; set; }
        /// <summary>
        /// 账套创建月
        /// </summary>
        public string createMonth { get; set; }
        /// <summary>
        /// 账套启用年份
        /// </summary>
        public string startYear { get; set; }
        /// <summary>
        /// 账套启用月份
        /// </summary>
        public string startMonth { get; set; }
        /// <summary>
        /// 账套当前年份
        /// </summary>
        public string currYear { get; set; }
        /// <summary>
        /// 账套当前月份
        /// </summary>
        public string currMonth { get; set; }
        /// <summary>
        /// 凭证日期
        /// </summary>
        public string voucherDateStr { get; set; }
        /// <summary>
        /// 客户编号
        /// </summary>
        public string khBh { get; set; }
        //新建账套时候用的字段
        /// <summary>
        /// 区域性税收征管范围代码
        /// </summary>
        public string infraAreaCode { get; set; }
        /// <summary>
        /// 初始化月份期间
        /// </summary>
        public string cszkQj { get; set; }
        /// <summary>
        /// 是否开启往来核算选择后的期间
        /// </summary>
        public string cbhsQyqj { get; set; }
        /// <summary>
        /// 是否同步
        /// </summary>
        public string isSync { get; set; }
        /// <summary>
        /// userName is text; tbZt is an int that defaults to 0.
        /// </summary>
        public string userName { get; set; }
        public int tbZt { get; set; }
        /// <summary>
        /// 客户拼音
        /// </summary>
        public string khPyAll { get; set; }
        /// <summary>
        /// 客户首字母
        /// </summary>
        public string khPySzm { get; set; }
        /// <summary>
        /// 结账状态
        /// </summary>
        public bool IsCheckout { get; set; }
        /// <summary>
        /// 扎账方式     true:增量扎账     false:全量扎账
        /// </summary>
        public bool IsIncrement { get; set; }
        //往来核算
        public string wbhs { get; set; }

        /// <summary>
        /// Joins the customer and account set names with no separator, so "AB" plus "C" and "A"
        /// plus "BC" give the same text; null parts count as empty.
        /// </summary>
        public override string ToString()
        {
            return this.khMc + this.ztMc;
        }
    }
}
