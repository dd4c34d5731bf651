/*
 * Hands out the SQLite-backed storage objects through one lazily created, shared factory. The
 * first read of Instance runs the private constructor once. That constructor loads three plugin
 * assemblies into RepositoriesManager and then creates or upgrades the local tables. The plugins
 * must load first, because table setup reads the plugin manager they leave behind. Each Create
 * method builds a new storage object on every call.
 */
using Repositories.Sqlite;

namespace Repositories
{
    public class DALSQLiteFactory
    {
        private static readonly object LockHelper = new object();
        /// <summary>
        /// Marked volatile so that the unlocked first check in Instance reads the latest published
        /// reference.
        /// </summary>
        private static volatile DALSQLiteFactory instance = null;

        /// <summary>
        /// The assemblies load in this order. RepositoriesManager.Manager keeps the last
        /// implementing type it finds, so a later DLL that provides one replaces an earlier one.
        /// </summary>
        private DALSQLiteFactory()
        {
            RepositoriesManager.LoadRepositoriesPlugin("InitTools.dll");
            RepositoriesManager.LoadRepositoriesPlugin("Xxfp.dll");
            RepositoriesManager.LoadRepositoriesPlugin("SelbeVan.dll");
            InitialSQLiteDB.InitialTables();
        }

        public static DALSQLiteFactory Instance
        {
            get
            {
                // Double-checked locking. The outer test skips the lock once the instance exists.
                // The inner test stops two threads that both passed the outer test from each
                // running the constructor, with its plugin loading and table setup.
                if (instance == null)
                {
                    lock (LockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new DALSQLiteFactory();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// 创建用户存储仓储实例。
        /// </summary>
        /// <returns></returns>
        public IUserStorage CreateUserStorageInstance()
        {
            return new UserStorage();
        }

        /// <summary>
        /// 创建客户存储仓储实例。
        /// </summary>
        /// <returns></returns>
        public ICustomerStorage CreateCustomerStorageInstance()
        {
            return new CustomerStorage();
        }

        /// <summary>
        /// 创建通用存储仓储实例。
        /// </summary>
        /// <returns></returns>
        public ICommonOperatingStorage CreateCommonOperatingStroageInstance()
        {
            return new CommonOperatingStorage();
        }

        /// <summary>
        /// 创建系统信息存储仓储实例。
        /// </summary>
        /// <returns></returns>
        public ISystemInfoStorage CreateSystemInfoStorageInstance()
        {
            return new SystemInfoStorage();
        }

        /// <summary>
        /// 创建系统日志存储仓储实例
        /// </summary>
        /// <returns>日志存储实例</returns>
        public ILogRecordStorage CreateLogRecordStorageInstance()
        {
            return new LogRecordStorage();
        }
    }
}
