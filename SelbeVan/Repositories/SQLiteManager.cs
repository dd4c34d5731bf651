/*
 * Static factories that return a new storage object on each call, one for invoice headers and one
 * for invoice detail lines.
 */
using SelbeVan.Repositories.Sqlite.Storages;

namespace SelbeVan.Repositories
{
   public class SQLiteManager
    {

        public static ILocalInvoicesStorage CreateLocalInvoicesStorageInstance()
        {
            return new LocalInvoicesxxStorage();
        }

       public static ILocalInvoicesDetailsStorage  CreateLocalInvoicesDetailsStorageInstance()
        {
            return new LocalInvoicesDetailsxxStorage();
        }

    }
}
