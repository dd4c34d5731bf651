/*
 * Server reply for a voucher import that reports a message, a description, and separate integer
 * counts of failed and successful items.
 */
namespace DalmeVel.Services.Models
{
    public class PzImportResponse : ResponseBase
    {
        public Data data { get; set; }

        public class Data
        {
            /// <summary>
            /// 消息
            /// </summary>
            public string message { get; set; }

            /// <summary>
            /// 失败数量
            /// </summary>
            public int failCount { get; set; }

            /// <summary>
            /// 成功数量
            /// </summary>
            public int successCount { get; set; }

            /// <summary>
            /// 消息描述
            /// </summary> 
            public string msgdesc { get; set; }
        }
    }
}
