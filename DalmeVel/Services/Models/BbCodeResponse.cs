using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    /// <summary>
    /// Reply listing customers together with their report codes.
    /// </summary>
    public class BbCodeResponse : ResponseBase
    {
        public Data data { get; set; }

        public class Data
        {
            public List<Customer> list { get; set; }
        }

        /// <summary>
        /// This nested Customer is separate from DalmeVel.Models.Customer used elsewhere.
        /// </summary>
        public class Customer
        {
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public string id { get; set; }

            /// <summary>
            /// 公司名称
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 企业编号
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// 0：不是物流企业，1：货运物流, 2:仓储物流，3：仓储+运输物流
            /// </summary>
            public int isxxwlqy { get; set; }

            /// <summary>
            /// Reports belonging to this customer; each carries its tax office code.
            /// </summary>
            public List<Sbb> sbbList { get; set; }
        }

        public class Sbb
        {
            public string bbName { get; set; }

            public string bbZt { get; set; }

            public string bbCode { get; set; }

            public string swjgCode { get; set; }
        }
    }
}
