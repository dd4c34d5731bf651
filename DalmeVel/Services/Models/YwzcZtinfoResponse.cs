/*
 * Reply whose data is a single raw string rather than a model object.
 */
namespace DalmeVel.Services.Models
{
    /// <summary>
    /// 添加函调基础数据返回实体类
    /// </summary>
    public class YwzcZtinfoResponse:ResponseBase
    {
        public string data { get; set; }
    }
}
