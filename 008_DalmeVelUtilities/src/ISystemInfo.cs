using System.Collections;

namespace DalmeVel.Utilities
{
  /// <summary>
  /// Describes the running application. Every member is read-write, so any holder of the instance
  /// can change values seen by all other readers.
  /// </summary>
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
    /// Non-generic list, so element types are not checked at compile time; callers must cast each
    /// entry.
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
  /// <summary>
  /// Enum values are ordinal from zero; reordering members changes stored or compared integer
  /// values.
  /// </summary>
  public enum ProductType
  {
    FISCAL,
    INIT,
    CHONGQING
  }
  public enum Mode
  {
    DEBUG,
    RELEASE
  }
  public enum RunEnvironment
  {
    DEV,
    DEMO,
    PRE,
    TEST,
    TESTB,
    PROD
  }
  public enum TabControlType
  {
    NOTAB,
    HAVETAB
  }
}
