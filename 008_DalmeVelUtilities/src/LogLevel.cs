using System;

namespace DalmeVel.Utilities
{
  /// <summary>
  /// Ordered by severity, so numeric comparisons like level &gt;= Info hold only while this order
  /// is kept.
  /// </summary>
  public enum LogLevel
  {
    Debug,
    Info,
    Exception
  }
}
