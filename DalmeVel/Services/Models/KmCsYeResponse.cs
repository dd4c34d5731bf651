/*
 * Server reply for an initial balance import, whose data carries a single Msg string.
 */
namespace DalmeVel.Services.Models
{
    /// <summary>
    /// 科目初始余额导入响应
    /// </summary>
    public class KmCsYeResponse : ResponseBase
    {
        public Data data { get; set; }

        public class Data
        {
            public string Msg { get; set; }
        }
    }
}
