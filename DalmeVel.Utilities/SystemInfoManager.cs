/*
 * Holds one static ISystemInfo shared across the process; it stays null until assigned.
 */
namespace DalmeVel.Utilities
{
  public static class SystemInfoManager
  {
    public static ISystemInfo systemInfo;
  }
}
