/*
 * Declares a contract of read-write settings for version text, product, run mode, environment, tab
 * layout, loaded library names and window sizing, plus the enums those settings use.
 * Implementations are not shown here.
 */
using System.Collections;

namespace DalmeVel.Utilities
{
  public interface ISystemInfo
  {
    string VersionText
    {
      get;
      set;
    }
    string LocalVersion
    {
      get;
      set;
    }
    ProductType ProductType
    {
      get;
      set;
    }
    Mode RunMode
    {
      get;
      set;
    }
    string ProductName
    {
      get;
      set;
    }
    RunEnvironment RunEnvironment
    {
      get;
      set;
    }
    TabControlType TabControlType
    {
      get;
      set;
    }
    /// <summary>
    /// ArrayList is untyped, so items come back as object and callers must cast them.
    /// </summary>
    ArrayList LoadDllName
    {
      get;
      set;
    }
    double NoTabHeight
    {
      get;
      set;
    }
    bool UserDefinition
    {
      get;
      set;
    }
    double WindowsWidth
    {
      get;
      set;
    }
  }
  public enum ProductType
  {
    FISCAL,
    INIT,
    CHONGQING,
    Ent,
    Windows,
    小规模,
    一般纳税人,
    公共服务平台,
    /// <summary>
    /// These three names alias the members above and share their numeric values, so comparisons
    /// treat them as equal.
    /// </summary>
    Fiscal = FISCAL,
    Init = INIT,
    CQSoftware = CHONGQING
  }
  public enum Mode
  {
    DEBUG,
    RELEASE,
    Test,
    Development
  }
  public enum RunEnvironment
  {
    DEV,
    DEMO,
    PRE,
    TEST,
    TESTB,
    PROD,
    Release,
    Develop,
    /// <summary>
    /// Each alias shares its member's value; Release and Develop are distinct values.
    /// </summary>
    Dev = DEV,
    Demo = DEMO,
    Pre = PRE,
    Test = TEST,
    TestB = TESTB,
    Product = PROD
  }
  public enum TabControlType
  {
    NOTAB,
    HAVETAB,
    Hidden,
    Normal,
    单TAB页,
    多TAB页,
    CallatorAccounting
  }
}
