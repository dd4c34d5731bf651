namespace DalmeVel.Services.Models
{
    /// <summary>
    /// Request to add or edit an account subject; parentId changes meaning depending on which of
    /// the two it is.
    /// </summary>
    public class KjkmRequest
    {
        /// <summary>
        /// 科目编码
        /// 添加新科目传上级科目的id
        /// 编辑科目传当前科目的id
        /// </summary>
        public string parentId { get; set; }

        /// <summary>
        /// 科目名称
        /// </summary>  
        public string kmMc { get; set; }  
        /// <summary>
        /// 余额方向
        /// </summary>    
        public string yeFx {get;set;}
        /// <summary>
        /// 往来单位类型
        /// </summary>
        public string wldwLx{get;set;}
        /// <summary>
        /// 账套ID
        /// </summary>
        public string ztZtxxId{get;set;}
    }
}
