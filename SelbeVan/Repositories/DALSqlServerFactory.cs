/*
 * Keeps a lazily created factory that turns a backslash-separated descriptor into a SQL Server
 * connection string stored in the connectionString field, with a five-second connect timeout
 * appended. One builder reads the database name from the descriptor, and the other takes it as a
 * separate argument.
 */
using SelbeVan.InitException;
using SelbeVan.Utils;
using DalmeVel.Utilities;
using System;

namespace SelbeVan.Repositories
{
    /// <summary>
    /// 采用工厂模式创建实体类的构造实例
    /// </summary>
    public class DALSqlServerFactory
    {

        private static readonly object LockHelper = new object();
        private static DALSqlServerFactory instance = null;

        string connectionString;
        /// <summary>
        /// Connect Timeout is measured in seconds, and this tag is appended to every string both
        /// builders produce.
        /// </summary>
        private const string CONNECTION_TIMEOUT_TAG = "Connect Timeout=5;";

        public DALSqlServerFactory()
        { }

        public static DALSqlServerFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (LockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new DALSqlServerFactory();
                        }
                    }
                }
                return instance;
            }
        }

        private  void SetConnectionString(string fullName)
        {

            // Part 0 is ignored. Five parts, as in x\srv\sa\pw\db, give server srv, user sa,
            // password pw and catalog db, while six parts put a named instance after the server,
            // as in srv\inst. A backslash inside a password changes the count.
            string[] _strArr = fullName.Split('\\');
            this.connectionString = string.Empty;
           
            if (_strArr != null && _strArr.Length == 5)
            {
                this.connectionString = "Data Source =" + _strArr[1] + ";User ID= " + _strArr[2] + ";Password=" + _strArr[3] + ";Initial Catalog =" + _strArr[4] + ";";

            }
            else if (_strArr != null && _strArr.Length == 6)
            {
                this.connectionString = "Data Source =" + _strArr[1] + "\\" + _strArr[2] + ";User ID= " + _strArr[3] + ";Password=" + _strArr[4] + ";Initial Catalog =" + _strArr[5] + ";";

            }
            // Any other part count leaves the connection string empty, so only the timeout tag
            // gets appended.
            this.connectionString += CONNECTION_TIMEOUT_TAG;
           
        }

        private void SetConnectionString(string fullName,string dataBase)
        {

            string[] _strArr = fullName.Split('\\');
            this.connectionString = string.Empty;

            // Here the descriptor carries no catalog: four parts give server, user and password,
            // five add a named instance, and any other count leaves only the timeout tag.
            if (_strArr != null && _strArr.Length == 4)
            {
                this.connectionString = "Data Source =" + _strArr[1] + ";Initial Catalog = " + dataBase + ";User ID=" + _strArr[2] + ";Password=" + _strArr[3] + ";";

            }
            else if (_strArr != null && _strArr.Length == 5)
            {
                this.connectionString = "Data Source =" + _strArr[1] + "\\" + _strArr[2] + ";Initial Catalog = " + dataBase + ";User ID=" + _strArr[3] + ";Password=" + _strArr[4] + ";";

            }
            this.connectionString += CONNECTION_TIMEOUT_TAG;
            
        }

       
    }
}
