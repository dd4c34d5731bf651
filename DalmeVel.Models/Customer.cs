using System.Xml.Serialization;

namespace DalmeVel.Models
{
    /// <summary>
    /// 客户基本信息类
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// 客户记录Id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 国税登记证号
        /// </summary>
        public string gsswdjNo { get; set; }
        /// <summary>
        /// 地税登记证号
        /// </summary>
        public string dsswdjNo { get; set; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 本地客户是否存在：区别在本地数据库查找，账套信息表（存储真正的客户对账套数据）以“账套客户”的名字区分，
        /// 客户信息表（存储的全部申报客户）以“申报客户”的名字区分
        /// </summary>
        public bool ExistInLocal { get; set; }
        /// <summary>
        /// 是否通过网络办税申请的合理性（判断操作员是否通过总机构【一般纳税人】合理性校验）
        /// </summary>
        public string IsApplyByNetwork { get; set; }
        /// <summary>
        /// 客户信息收集状态={“已创建”=“已创建的账套”，“””=“空为新备案”，“未同步”=“本地客户未同步”}
        /// </summary>
        public string KhxxState { get; set; }
        /// <summary>
        /// 期初余额状态={已同步，本地未同步}
        /// </summary>
        public string QcyeState { get; set; }
        /// <summary>
        /// 进项发票状态={本地新建，本地修改，本地删除，已同步，已审核}
        /// </summary>
        public string JxfpState { get; set; }
        /// <summary>
        /// 销项发票状态={本地新建，本地修改，本地删除，已同步，已审核}
        /// </summary>
        public string XxfpState { get; set; }
        /// <summary>
        /// 申报状态={已上传，已审核，已申报，已扣款，申报失败}
        /// </summary>
        public string SbState { get; set; }
        /// <summary>
        /// 期初余额是否停止同步
        /// </summary>
        public bool isQcyeSelected { get; set; }
        /// <summary>
        /// 进项发票是否停止同步
        /// </summary>
        public bool isJxfpSelected { get; set; }
        /// <summary>
        /// 销项发票是否停止同步
        /// </summary>
        public bool isXxfpSelected { get; set; }
        /// <summary>
        /// 申报是否停止同步
        /// </summary>
        public bool isSbSelected { get; set; }
        /// <summary>
        /// 办税流程时间
        /// </summary>
        public string TaxDate { get; set; }
        /// <summary>
        /// 账簿编码，用来加载默认科目表，参照账簿编码取科目表
        /// </summary>
        public string bbCode { get; set; }
        /// <summary>
        /// 登记注册类型_详细(新增)_33(新增科目) 客户的详细登记注册类型 独资企业 100 合伙企业 110 等
        /// </summary>
        public int isxxwlqy { get; set; }
        /// <summary>
        /// 客户拼音
        /// </summary>
        public string khPyAll { get; set; }
        /// <summary>
        /// 客户首字母
        /// </summary>
        public string khPySzm { get; set; }
        /// <summary>
        /// 地区编码
        /// </summary>
        public string areaCode { get; set; }
        /// <summary>
        /// 增值税纳税人类型
        /// </summary>
        public string zzsnslx { get; set; }
        //函调企业类型
        public string ckqyLx { get; set; }
        /// <summary>
        /// 锁客统一社会信用代码
        /// </summary>
        public string tyshxyDm { get; set; }
    }
}
