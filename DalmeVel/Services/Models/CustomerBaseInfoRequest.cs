namespace DalmeVel.Services.Models
{
    /// <summary>
    /// 服务端客户信息记录
    /// </summary>
    public class CustomerBaseInfoRequest
    {
        /// <summary>
        /// 客户编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string nameShort { get; set; }
        
        /// <summary>
        /// 行业类型
        /// </summary>
        public string industry { get; set; }

        /// <summary>
        /// 法定代表人(社会信用代码)
        /// </summary>
        public string legalPerson { get; set; }
        //----------------------------
        //企业相关
        /// <summary>
        /// 工商执照号码
        /// </summary>
        public string identificationNo { get; set; }

        /// <summary>
        /// 国内统一社会信用代码/工商（营业）执照号码/旧逻辑税务登记号
        /// </summary>
        public string yyzzNo { get; set; }

        /// <summary>
        /// 外国统一社会信用代码/外国地区组织机构代码
        /// </summary>
        public string zzjgDm { get; set; }

        /// <summary>
        /// 登记注册日期
        /// </summary>
        public string registerDate { get; set; }

        /// <summary>
        /// 开账日期
        /// </summary>
        public string startAccountDate { get; set; } 

        /// <summary>
        /// 电话
        /// </summary>
        public string phoneNo { get; set; }

        /// <summary>
        /// 传真
        /// </summary>
        public string faxNo { get; set; }

        /// <summary>
        /// 联系地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string contact { get; set; }
        //----------------------------
        //个人企业相关
        /// <summary>
        /// 手机
        /// </summary>
        public string mobilePhone { get; set; }

        /// <summary>
        /// 微信
        /// </summary>
        public string weixinNo { get; set; }

        /// <summary>
        /// qq
        /// </summary>
        public string qq { get; set; }

        /// <summary>
        /// 税号
        /// </summary>
        public string qynslx { get; set; }
        //----------------------------
        //税务系统相关
        /// <summary>
        /// 企业类型代码
        /// </summary>
        public string qylxCode { get; set; }

        /// <summary>
        /// 主管税务所/科
        /// </summary>
        public string fwzysx { get; set; }

        /// <summary>
        /// 主管国税分局
        /// </summary>
        public string gszgSwfj { get; set; }

        /// <summary>
        /// 国税主管机关
        /// </summary>
        public string gszgswj { get; set; }

        /// <summary>
        /// 所管税源管理员
        /// </summary>
        public string gsSgy { get; set; }
    }
}
