/*
 * Keeps one lazily created factory that reads up to two install directories from the local machine
 * registry when it is built and turns a file path into an OLE DB connection string. Both builders
 * store the string in the connectionString field, so each call replaces the previous one. Only the
 * spreadsheet builder returns the string, and the database builder fails when no install path was
 * found.
 */
using SelbeVan.InitException;
using SelbeVan.Utils;
using DalmeVel.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;

namespace SelbeVan.Repositories
{
    /// <summary>
    /// 采用工厂模式创建实体类的构造实例
    /// </summary>
   public class DALAccessFactory
    {

        private static readonly object LockHelper = new object();
        private static DALAccessFactory instance = null;

        string connectionString;
        private List<string> setupPaths = null;

        private DALAccessFactory()
        {
            // The registry is read once, when Instance first creates the object, so installs made
            // later in the process are not seen.
            this.setupPaths = this.GetKingdeeSetupPaths();
            
        }

        public static DALAccessFactory Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops a thread that waited on the lock from building a second one.
                if (instance == null)
                {
                    lock (LockHelper)
                    {
                        if (instance == null)
                        {
                            instance = new DALAccessFactory();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns zero, one or two paths: the KDKIS_MNB key first, then the KDKIS_BZB key, each
        /// looked up under Wow6432Node before the native path; a key that exists without a Path
        /// value makes ToString throw.
        /// </summary>
        public List<string> GetKingdeeSetupPaths()
        {
            List<string> lsPathKingdee = new List<string>();

            RegistryKey rkKingdee = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Kingdee\KDKIS_MNB", false);

            if (rkKingdee != null)
            {
                string setupPathkingdee = rkKingdee.GetValue("Path").ToString();
                // Order matters because SetConnectionString uses only the first entry, so the
                // KDKIS_MNB path wins when both keys exist.
                lsPathKingdee.Add(setupPathkingdee);
                rkKingdee.Close();
            }
            else
            {
                rkKingdee = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Kingdee\KDKIS_MNB", false);

                if (rkKingdee != null)
                {
                    string setupPathkingdee = rkKingdee.GetValue("Path").ToString();
                    lsPathKingdee.Add(setupPathkingdee);
                    rkKingdee.Close();
                }
            }

            RegistryKey rkKis = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Kingdee\KDKIS_BZB", false);

            if (rkKis != null)
            {
                string setupPathkis = rkKis.GetValue("Path").ToString();
                lsPathKingdee.Add(setupPathkis);
                rkKis.Close();
            }
            else
            {
                rkKis = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Kingdee\KDKIS_BZB", false);
                if (rkKis != null)
                {
                    string setupPathkis = rkKis.GetValue("Path").ToString();
                    lsPathKingdee.Add(setupPathkis);
                    rkKis.Close();
                }
            }

            return lsPathKingdee;
        }

        private void SetConnectionString(string fullName)
        {

            // For setupPaths ["C:\App"] the string ends with Jet OLEDB:System
            // database=C:\App\System.mda; with no path, DataBaseException is thrown and
            // connectionString keeps its previous value.
            if (this.setupPaths != null && this.setupPaths.Count > 0 )
            {
                this.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Password=<password>;User ID=morningstar;" + "Data Source=" + fullName + ";Persist Security Info=True;Jet OLEDB:System database=" + this.setupPaths[0] + @"\System.mda;"; 

            }else
            {
                throw new DataBaseException("请在本机先安装金蝶软件，再进行初始导入。");
            }
               

        }

        public string SetExcelConnectionString(string fullName)
        {
            string extensionName = string.Empty;
            // The Jet 4.0 string is the default; HDR=Yes reads the first row as column names and
            // IMEX=1 reads mixed-type columns as text.
            this.connectionString = "Provider = Microsoft.Jet.OLEDB.4.0;Data Source =" + fullName + ";Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";

            try
            {
                // If GetExtension throws, the error is logged and the extension stays empty, so
                // the Jet string is kept; a.xls and a.xlsm stay on Jet while a.xlsx switches to
                // ACE 12.0.
                extensionName = Path.GetExtension(fullName);
            }
            catch (Exception ex)
            {
                LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }
            // The comparison ignores case, so ".XLSX" also takes the ACE provider.
            if (!string.IsNullOrEmpty(extensionName)&& extensionName.Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
                this.connectionString = "Provider = Microsoft.ACE.OLEDB.12.0;Data Source=" + fullName + ";Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";

            return this.connectionString;
        }

    }
}
