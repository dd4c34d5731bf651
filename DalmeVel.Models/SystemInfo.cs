/*
 * Holds one bool flag, mapped by DataField to the IsUploadSystemInfo column; it is false until
 * set.
 */
namespace DalmeVel.Models
{
    /// <summary>
    /// 日志方式：系统
    /// </summary>
    public class SystemInfo
    {
        [DataField("IsUploadSystemInfo")]
        public bool IsUploadSystemInfo { get; set; }
    }
}
