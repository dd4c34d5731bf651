namespace MelreMex.Model
{
    /// <summary>
    /// 财务软件安装路径信息
    /// </summary>
    public class SoftwarePathInfo
    {
        /// <summary>
        /// 软件路径
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// 购方税号
        /// </summary>
        public string sh { get; set; }

        /// <summary>
        /// 扩展名
        /// </summary>
        public string extension { get; set; }

        /// <summary>
        /// 开票软件类型
        /// </summary>
        public string kprjLx { get; set; }
    }

}
