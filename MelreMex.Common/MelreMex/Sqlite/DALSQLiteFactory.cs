/*
 * Gives the process one shared factory whose construction opens the SQLite database through
 * SQLiteHelper.OpenDB, which also builds the connection string that later queries reuse; Instance
 * creates it lazily on first access, and each Create method returns a new storage object.
 */
namespace MelreMex.Sqlite
{
    /// <summary>
    /// SQLite仓储工厂（进程内单例）
    /// </summary>
    public class DALSQLiteFactory
    {
        private static readonly object LockHelper = new object();
        /// <summary>
        /// Volatile so the unlocked first check sees a fully built instance.
        /// </summary>
        private static volatile DALSQLiteFactory instance = null;

        private DALSQLiteFactory()
        {
            // 打开数据库：设置SQLiteHelper的连接字符串，之后的查询才能使用
            SQLiteHelper.OpenDB();
        }

        public static DALSQLiteFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (LockHelper)
                    {
                        // Rechecked under the lock so two threads that both saw null build only
                        // one instance.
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
        /// 创建发票存储仓储实例。
        /// </summary>
        /// <returns></returns>
        public IInvoiceStorage CreateInvoiceStorageInstance()
        {
            return new InvoiceStorage();
        }
    }
}
