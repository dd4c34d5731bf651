// STAND-IN, not the real thing: the client's logon as far as Obnelix.db goes (the client is WPF
// and does not run here). Prepares Obnelix.db in the program's folder (AppDomain base directory)
// with the same classes the client uses: Repositories' DALSQLiteFactory creates the tables, with SelbeVan's
// RepositoriesManager scripts in the place where it would have loaded them from SelbeVan.dll, and
// the user is saved as DalmeVel's LoginService saves a remembered password (LoginService.Encrypt).
using System;
using DalmeVel.Models;
using DalmeVel.Services;
using Repositories;

namespace SelbeVan.Utils
{
    // SelbeVan's RepositoriesManager.cs names this namespace; nothing of it is used.
}

namespace ClientLogon
{
    /// <summary>
    /// 客户端登录时对 Obnelix.db 做的事
    /// </summary>
    public static class ClientDatabase
    {
        /// <summary>
        /// 客户端启动时建表（含 SelbeVan 插件的发票表）
        /// </summary>
        public static void CreateTables()
        {
            typeof(DALSQLiteFactory).Assembly.GetType("Repositories.RepositoriesManager").GetField("Manager").SetValue(null, new SelbeVan.Repositories.RepositoriesManager());
            Activator.CreateInstance(typeof(DALSQLiteFactory), true);
        }

        /// <summary>
        /// 建表并保存登录用户（记住密码）
        /// </summary>
        public static void SaveUser(string loginName, string password)
        {
            CreateTables();

            IUserStorage users = DALSQLiteFactory.Instance.CreateUserStorageInstance();
            User user = users.GetUserByLoginName(loginName);
            if (user == null)
            {
                users.Create(new User
                {
                    ID = string.Empty,
                    LoginName = loginName,
                    Password = LoginService.Encrypt(password),
                    LastDate = DateTime.Now,
                    IsRememberPassword = "0",
                    IsFirstExtraction = "1",
                    IsInstalledInvoiceExtraction = "0",
                });
            }
            else
            {
                user.Password = LoginService.Encrypt(password);
                user.IsRememberPassword = "0";
                users.Update(user);
            }
        }
    }
}
