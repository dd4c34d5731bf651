/*
 * Flat request body of string codes, one per setting, plus a list of ZsxmList entries. Every
 * scalar here is a string, the time field included. Nothing in these classes checks, trims or
 * converts a value, so whatever the caller sets is what gets serialized. The property names are
 * lowercase with underscores, and any serializer that maps names as written will emit them as keys
 * in that form.
 */
using System;
using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    public class SzxxRequest
    {
        /**
        * 业务范围，存1个string类型值<br/>
        * 格式形如'123456'<br/>
        * */
        public string ywfw_code { get; set; }  

        /**
        * 纳税人类型<br/>
        */
        public string zzsnsrrdlx_code { get; set; }  

        /**
        * 征收方式<br/>
        */
        public string zsfs_code { get; set; }  

        /**
        * 纳税人税务类别<br/>
        */
        public string nsrsflb_code { get; set; }  

        /**
        * 财务会计制度核算类型<br/>
        */
        public string nblb_code { get; set; }  

        /**
        * 会定征收是否附征<br/>
        */
        public string hdzsff_code { get; set; }  

        /**
        *  应税所得率是否简易征收企业<br/>
        */
        public string ynssdejsfs_code { get; set; }  

        public string yjfs_code { get; set; }  

        /**
        * 是否为集团企业<br/>
        */
        public string sfhzjnqy_code { get; set; }  

        /**
        * 是否为境外所得抵免所得的企业或<br/>
        */
        public string jwsdyjnskdkff_code { get; set; }  

        /**
        * 集团企业类型<br/>
        */
        public string hzjnqylx_code { get; set; }  

        /**
        * 财务报表类型<br/>
        */
        public string cwbblx_code { get; set; }  

        /**
        * 总分机构类型<br/>
        */
        public string zfjglx_code { get; set; }  

        /**
        * 优惠类型<br/>
        */
        public string yylx_code { get; set; }  

        /**
        * 是否就业人员和残疾人员工资特别扣除<br/>
        */
        public string fscpyhxcqk_code { get; set; }  

        /**
        * 少数民族地区企业<br/>
        */
        public string sydlqy_code { get; set; }  

        /**
        * 是否为资源综合利用<br/>
        */
        public string bszzsyxfp_code { get; set; }  

        /**
        * 企业研发投入去抵减所得税<br/>
        */
        public string qyyytrqzzs_code {get; set; } 

        /**
        * 企业对财产和行为税享受优惠政策<br/>
        */
        public string qyjdclbb_code { get; set; }  

        /**
        * 分立后一年内垦定<br/>
        */
        public string fsncphd_code { get; set; }  

        /**
        * 适用劳动力、电力的优惠政策<br/>
        */
        public string sysqldse_code { get; set; }  

        /**
        * 适用于减免企业所得税中符合条件的优惠<br/>
        */
        public string syysfwce_code { get; set; }  

        /// <summary>
        /// Held as text rather than a DateTime, so its format is whatever the caller writes and no
        /// parsing happens here.
        /// </summary>
        public string ygzsdks_time { get; set; }

        /**
        * 征收项目数据集合<br/>
        */
        public List<ZsxmList> zsxmList { get; set; }
    }

    /// <summary>
    /// One entry of zsxmList: three plain string fields with no defaults, which stay null when
    /// unset.
    /// </summary>
    public class ZsxmList
    {
        public String zsxm { get; set; }
        public String zspm { get; set; }
        public String bsfs { get; set; }
    }
}
