/*
 * Loads a plugin assembly from the application folder and creates, through parameterless
 * constructors, each concrete class in it that implements IPlugin or ICustomerManager. IPlugin
 * instances build up in MainWindows across calls, while CustomerManager holds a single instance,
 * so a later one replaces an earlier one. Failures are written to the log and swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalmeVel.Ui;
using DalmeVel.Utilities;

namespace DalmeVel
{
    /// <summary>
    /// 插件管理：从程序目录加载插件DLL，保存其中的 IPlugin 主窗体模块与 ICustomerManager 客户信息管理
    /// </summary>
    public static class PluginManager
    {
        private static readonly List<IPlugin> mainWindows = new List<IPlugin>();

        /// <summary>
        /// 已加载的主窗体模块，按加载顺序
        /// </summary>
        public static List<IPlugin> MainWindows
        {
            get { return mainWindows; }
        }

        /// <summary>
        /// 已加载插件中的客户信息管理，没有时为null
        /// </summary>
        public static ICustomerManager CustomerManager { get; private set; }

        /// <summary>
        /// 加载程序目录下的插件DLL
        /// </summary>
        /// <param name="dllName">DLL文件名，如 SelbeVan.dll</param>
        public static void LoadMainWindowPlugin(string dllName)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName));
                foreach (Type type in assembly.GetTypes())
                {
                    if (!type.IsClass || type.IsAbstract
                        || !(typeof(IPlugin).IsAssignableFrom(type) || typeof(ICustomerManager).IsAssignableFrom(type)))
                    {
                        continue;
                    }

                    // A class that implements both interfaces is created once and stored in both
                    // places.
                    object instance = Activator.CreateInstance(type);
                    if (instance is IPlugin)
                    {
                        // Loading the same DLL twice adds a second set of instances.
                        mainWindows.Add((IPlugin)instance);
                    }
                    if (instance is ICustomerManager)
                    {
                        CustomerManager = (ICustomerManager)instance;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the scan, but instances added before it stay registered.
                Logger.WriteLog(LogLevel.Error, "DalmeVel,PluginManager,LoadMainWindowPlugin " + dllName + "," + ex.Message);
            }
        }
    }
}
