/*
 * Loads plugin assemblies from the working directory. It keeps an instance of a type that
 * implements IRepositoriesManager in the static Manager field, which table setup reads for extra
 * scripts and columns.
 */
using DalmeVel.Utilities;
using System;
using System.Reflection;
using System.IO;

namespace Repositories
{
    /// <summary>
    /// 仓储管理器类。
    /// </summary>
    class RepositoriesManager
    {
        private const string LOG_TAG = "Repositories,RepositoriesManager,LoadRepositoriesPlugin";
        /// <summary>
        /// Matched by full interface name through GetInterface, so the plugin type must implement
        /// an interface with exactly this namespace and name.
        /// </summary>
        private const string INTERFACE_TAG = "Repositories.IRepositoriesManager"; //插件互相关联标识

        /// <summary>
        /// Overwritten by each matching type in each loaded assembly, so after several loads it
        /// holds the last match. It stays null if nothing matched.
        /// </summary>
        public static IRepositoriesManager Manager;

        /// <summary>
        /// 加载DLL中的IRepositoriesManager插件。
        /// </summary>
        /// <param name="assemblyName">DLL名，需要加载IRepositoriesManager插件</param>
        public static void LoadRepositoriesPlugin(string assemblyName)
        {
            try
            {
                // Resolved against Environment.CurrentDirectory, the process working directory.
                // This can differ from the AppDomain base directory that SQLiteHelper uses for the
                // database file.
                string file = Path.Combine(Environment.CurrentDirectory, assemblyName);
                Assembly assembly = Assembly.LoadFile(file);

                Type[] types = assembly.GetTypes();
                foreach (Type t in types)
                {
                    if (t.GetInterface(INTERFACE_TAG) != null)
                    {
                        Manager = (IRepositoriesManager) Activator.CreateInstance(t);
                    }
                }
            }
            catch (Exception ex)
            {
                // Load, type and construction errors are logged with LOG_TAG and not rethrown, and
                // Manager keeps the value it last received.
                Logger.WriteLog(LogLevel.Error, LOG_TAG + ex.Message);
            }
        }
    }
}
