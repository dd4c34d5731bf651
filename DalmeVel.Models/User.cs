using System;

namespace DalmeVel.Models
{
    /// <summary>
    /// 用户信息表
    /// </summary>
    public class User
    {
        /// <summary>
        /// Password is held in a plain string property on this model.
        /// </summary>
        public string ID { get; set; }          //用户ID
        public string LoginName { get; set; }   //用户登陆名
        public string Password { get; set; }    //用户登陆密码
        /// <summary>
        /// A DateTime that is never set stays at DateTime.MinValue.
        /// </summary>
        public DateTime LastDate { get; set; }  //最后登录时间
        public string IsRememberPassword { get; set; }//是否记住密码
        /// <summary>
        /// 是否首次抽取
        /// </summary>
        public string IsFirstExtraction { get; set; }
        /// <summary>
        /// 是否安装发票抽取
        /// </summary>
        public string IsInstalledInvoiceExtraction { get; set; }
    }
}
