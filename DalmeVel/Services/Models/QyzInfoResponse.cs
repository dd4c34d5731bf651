using System.Collections.Generic;
namespace DalmeVel.Services.Models
{
    /// <summary>
    /// A bare list of companies, while the HaveZt variant below wraps the list inside a data
    /// object.
    /// </summary>
    public class QyzInfoResponse : ResponseBase
    {
        public List<QyzInfo> data { get; set; }
    }

    public class QyzInfoHaveZtResponse : ResponseBase
    {
        public Data data { get; set; }
    }

    /// <summary>
    /// This Data sits at namespace level, unlike the nested Data classes elsewhere, so unqualified
    /// references to Data here resolve to this class.
    /// </summary>
    public class Data
    {
        public List<QyzInfo> list { get; set; }
    }

    /// <summary>
    /// Company entry; year and month values are strings.
    /// </summary>
    public class QyzInfo
    {
        /// <summary>
        /// 客户id
        /// </summary>
        public string khxxId { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string khMc { get; set; }

        /// <summary>
        /// 企业编号
        /// </summary>
        public string khBh { get; set; }

        /// <summary>
        /// 未报货税标志
        /// </summary>
        public string wbhs { get; set; }

        /// <summary>
        /// 主键ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 年(库存)
        /// </summary>
        public string currYear { get; set; }

        /// <summary>
        /// 月(库存)   
        /// </summary>
        public string currMonth { get; set; }

        /// <summary>
        /// 年(企业)
        /// </summary>
        public string startYear { get; set; }

        /// <summary>
        /// 月(企业)
        /// </summary>
        public string startMonth { get; set; }
    }
}
