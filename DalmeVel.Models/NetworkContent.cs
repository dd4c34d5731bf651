/*
 * Log content for one network record, which ToString flattens into a single marker-delimited
 * string.
 */
using System.Linq;
using System.Text;

namespace DalmeVel.Models
{
    /// <summary>
    /// 日志方式：网络办税
    /// </summary>
    public class NetworkContent
    {
        /// <summary>
        /// 所属功能模块
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// 地域
        /// </summary>
        public string location { get; set; }

        /// <summary>
        /// Writes each field after its own '@#name:' marker in a fixed order, and a null field
        /// appends nothing: type "x", ip null and location "y" give @#type:x@#ip:@#location:y.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("@#type:"); sb.Append(this.type);
            sb.Append("@#ip:"); sb.Append(this.ip);
            sb.Append("@#location:"); sb.Append(this.location);
            return sb.ToString();
        }
    }
}
