using System.Xml.Serialization;

namespace DalmeVel.Models
{
    /// <summary>
    /// 客户详细信息类
    /// </summary>
    public class CustomerDetail
    {
        /// <summary>
        /// 客户记录Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 预估帐开始时间
        /// </summary>
        public string ygzsdksTime { get; set; }
        /// <summary>
        /// 纳税人资格
        /// </summary>
        public int nsrsflbCode { get; set; }
        /// <summary>
        /// 征收方式
        /// </summary>
        public string zsfsCode { get; set; }
        /// <summary>
        /// 文字_测试
        /// </summary>
        public string wz_taxmanage { get; set; }
        /// <summary>
        /// (新增字段)预缴方式
        /// </summary>
        public string yjfsCode { get; set; }
        /// <summary>
        /// (新增字段)省属企业所得税
        /// </summary>
        public string sysqldseCode { get; set; }
        /// <summary>
        /// 是否航运企业
        /// </summary>
        public string sfhzjnqyCode { get; set; }
        /// <summary>
        /// 航运企业类型
        /// </summary>
        public string hzjnqylxCode { get; set; }
        /// <summary>
        /// 是否关联业务
        /// </summary>
        public string isglyw { get; set; }
        /// <summary>
        /// 是否科技股份有限企业
        /// </summary>
        public string iskjsds { get; set; }
        /// <summary>
        /// 是否外商投资
        /// </summary>
        public string iswhsy { get; set; }
        /// <summary>
        /// 是否购买国内债权
        /// </summary>
        public string isdkdjwhsy { get; set; }
        /// <summary>
        /// Holds the code for this detail as a string; the shown code does not constrain its
        /// values.
        /// </summary>
        public string fsncphdCode { get; set; }
        /// <summary>
        /// 监控状态
        /// </summary>
        public string jkbz { get; set; }
        /// <summary>
        /// 信用等级
        /// </summary>
        public string xydj { get; set; }
        /// <summary>
        /// 消费税率
        /// </summary>
        public string xfsfl { get; set; }
        /// <summary>
        /// 增值税
        /// </summary>
        public string zzs { get; set; }
        /// <summary>
        /// 消费税
        /// </summary>
        public string xfs { get; set; }
        /// <summary>
        /// 所得税
        /// </summary>
        public string sds { get; set; }
        /// <summary>
        /// 是否增值税专用发票一般纳税人资格试点
        /// </summary>
        public string bszzsyxfpCode { get; set; }
        /// <summary>
        /// 成品油开票情况
        /// </summary>
        public string fscpyhxcqkCode { get; set; }
        /// <summary>
        /// 企业简单财务报表情况
        /// </summary>
        public string qyjdclbbCode { get; set; }
        /// <summary>
        /// 是否从事电力产业
        /// </summary>
        public string sydlqyCode { get; set; }
        /// <summary>
        /// 非企业性单位是否适用增值税
        /// </summary>
        public string qyyytrqzzsCode { get; set; }
        /// <summary>
        /// 申报周期
        /// </summary>
        public string sbzqCode { get; set; }
        /// <summary>
        /// 总机构英文名
        /// </summary>
        public string other_4 { get; set; }
        /// <summary>
        /// 文字_高新科股份
        /// </summary>
        public string wz_gxkg { get; set; }
        /// <summary>
        /// 日志方式额外值
        /// </summary>
        public string other_5 { get; set; }
        /// <summary>
        /// 企业年度所得税核定方式
        /// </summary>
        public string sdl_hdfs_yj { get; set; }

        //新增字段
        public string nameShort { get; set; }
        /// <summary>
        /// The fields from here down are plain strings with no attributes, so they serialize under
        /// their own property names; renaming one changes the name written and expected.
        /// </summary>
        public string industry { get; set; }
        public string legalPerson { get; set; }
        public string identificationNo { get; set; }
        public string yyzzNo { get; set; }
        public string zzjgDm { get; set; }
        public string registerDate { get; set; }
        /// <summary>
        /// Kept as a string rather than DateTime, so no date format is enforced here; callers must
        /// agree on one.
        /// </summary>
        public string startAccountDate { get; set; }
        public string phoneNo { get; set; }
        public string faxNo { get; set; }
        public string address { get; set; }
        public string contact { get; set; }
        public string mobilePhone { get; set; }
        public string weixinNo { get; set; }
        public string qq { get; set; }
        /// <summary>
        /// Each field in this group is optional text; null and empty are both possible and nothing
        /// here tells them apart.
        /// </summary>
        public string qynslx { get; set; }

        /// <summary>
        /// Code and display-name pairs such as zgswjg and zgswjgmc are stored independently, so
        /// nothing keeps them consistent with each other.
        /// </summary>
        public string qylxCode { get; set; }
        public string fwzysx { get; set; }
        public string HYMC { get; set; }
        public string DJZCLXMC { get; set; }
        public string zdsyzdm { get; set; }
        public string zgswjg { get; set; }
        public string zgswjgmc { get; set; }
    }
}
