/*
 * Log content for one import record, which ToString flattens into a single string of
 * '@#name:value' segments.
 */
using System.Linq;
using System.Text;

namespace DalmeVel.Models
{
    /// <summary>
    /// 日志方式：发票勾选
    /// </summary>
    public class SoftwareContent
    {
        /// <summary>
        /// 数据来源：电脑、手机
        /// </summary>
        public string origin { get; set; }
        /// <summary>
        /// 数据来源版本：v3.8、v3.9
        /// </summary>
        public string originVersion { get; set; }
        /// <summary>
        /// 导入类型：扫描导入、文件导入
        /// </summary>
        public string importType { get; set; }
        /// <summary>
        /// 客户名称:纳税人名称
        /// </summary>
        public string khmc { get; set; }
        /// <summary>
        /// 账套名称
        /// </summary>
        public string ztmc { get; set; }

        /// <summary>
        /// Appends the five fields in a fixed order, each after its marker. Markers are written
        /// even for null fields, which leave an empty value: origin "a" with the rest null gives
        /// @#origin:a@#originVersion:@#importType:@#khmc:@#ztmc:.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("@#origin:"); sb.Append(this.origin);
            sb.Append("@#originVersion:"); sb.Append(this.originVersion);
            sb.Append("@#importType:"); sb.Append(this.importType);
            sb.Append("@#khmc:"); sb.Append(this.khmc);
            sb.Append("@#ztmc:"); sb.Append(this.ztmc);
            return sb.ToString();
        }
    }
}
