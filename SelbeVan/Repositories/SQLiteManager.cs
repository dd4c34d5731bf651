using SelbeVan.Repositories.Sqlite.Storages;

namespace SelbeVan.Repositories
{
   public class SQLiteManager
    {

        /// <summary>
        /// Returns a new storage on every call; callers share no instance.
        /// </summary>
        public static ILocalInvoicesStorage CreateLocalInvoicesStorageInstance()
        {
            ILocalInvoicesStorage _iLocalInvoicesStorage = new LocalInvoicesxxStorage();

            return _iLocalInvoicesStorage;
        }

       /// <summary>
       /// Like the invoice storage factory, this creates a fresh details storage on each call.
       /// </summary>
       public static ILocalInvoicesDetailsStorage  CreateLocalInvoicesDetailsStroageInstance()
        {
            ILocalInvoicesDetailsStorage _iLocalInvoicesDetailsStorage = new LocalInvoicesDetailsxxStorage();
            return _iLocalInvoicesDetailsStorage;
        }

    }
}
