using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    /// <summary>
    /// Reply carrying the list of currencies for an account set.
    /// </summary>
    public class WlhsBbResponse : ResponseBase
    {
        public List<Currency> data { get; set; }
    }

    //币别实体类
    public class Currency
    {
        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 汇率
        /// </summary>
        public string exchangeRate { get; set; }

        /// <summary>
        /// 币种编号
        /// </summary>
        public string hbBh { get; set; }

        /// <summary>
        /// 币种名称
        /// </summary>
        public string hbMc { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 是否原币（0不是 1是）
        /// </summary>
        public string isNative { get; set; }

        /// <summary>
        ///  账套ID
        /// </summary>
        public string ztZtxxId { get; set; }
    }
}
