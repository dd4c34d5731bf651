/*
 * Holds product and layout settings for the DalmeVel ISystemInfo contract as settable properties.
 * Some have defaults: the product name, one DLL name in the list of tools closed after an update,
 * and a window width of 1366. The other values stay at their type defaults until a caller sets
 * them.
 */
using DalmeVel.Utilities;
using System.Collections;

namespace Common
{
    /// <summary>
    /// The RunEnvironment property below uses DalmeVel.Utilities.RunEnvironment, which is a
    /// separate type from this enum.
    /// </summary>
    public enum RunEnvironment
    {
        //开发，体验，预发布，测试，测试B，生产
        DEV, DEMO, PRE, TEST, TESTB, PROD
    }

    public class SystemInfo : DalmeVel.Utilities.ISystemInfo
    {
        string productName = "（财税助手）";//产品/工具
        /// <summary>
        /// The list starts with one entry. Setting LoadDllName replaces the whole list object.
        /// </summary>
        ArrayList loadDllName = new ArrayList() { "SelbeVan.dll" };//自动更新之后自动关掉的工具主体的名字
        private DalmeVel.Utilities.ProductType productType;//软件名称，为了处理右键选项
        /// <summary>
        /// Defaults to 0 until it is set.
        /// </summary>
        private double noTabHeight;
        /// <summary>
        /// Default width used until WindowsWidth is set.
        /// </summary>
        private double _windowsWidth = 1366;
        /// <summary>
        /// 当前版本
        /// </summary>
        public string LocalVersion { get; set; }


        /// <summary>
        /// Backed by a plain field, so any value assigned is returned unchanged.
        /// </summary>
        public DalmeVel.Utilities.ProductType ProductType
        {
            get { return productType; }
            set { productType = value; }
        }

        public string VersionText { get; set; }

        /// <summary>
        /// 与回收站对应的模式，是企业办还是小易办
        /// </summary>
        public Mode RunMode { get; set; }

        /// <summary>
        /// 版本所需展现产品名称
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        /// <summary>
        /// 运行环境（即 ISystemInfo.RunEnvironment，LoadingWindow、LogonWindow 读到的就是这一个值）
        /// </summary>
        public DalmeVel.Utilities.RunEnvironment RunEnvironment { get; set; }

        /// <summary>
        /// 解决TabControl问题（由于BUG太多，最好就是Tab单开，stackpanel从新布局）
        /// </summary>
        public TabControlType TabControlType { get; set; }

        /// <summary>
        /// 自动更新之后自动关掉的工具主体
        /// </summary>
        public ArrayList LoadDllName
        {
            get { return loadDllName; }
            set { loadDllName = value; }
        }

        /// <summary>
        /// 如果不是多页签情况下需要减少的高度
        /// </summary>
        public double NoTabHeight
        {
            get { return noTabHeight; }
            set { noTabHeight = value; }
        }
        /// <summary>
        /// 载入cef内核控件时是否需要用户点击加载
        /// </summary>
        public bool UserDefinition { get; set; }

        /// <summary>
        /// 窗口宽度
        /// </summary>
        public double WindowsWidth
        {
            get { return _windowsWidth; }
            set { _windowsWidth = value; }
        }
    }
}
