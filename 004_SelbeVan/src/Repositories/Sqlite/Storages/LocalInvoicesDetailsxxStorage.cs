using SelbeVan.Models;

namespace SelbeVan.Repositories.Sqlite.Storages
{
    /// <summary>
    /// Holds no members of its own; anything the interface requires has to come from elsewhere.
    /// </summary>
    class LocalInvoicesDetailsxxStorage: ILocalInvoicesDetailsStorage
    {
    }
}
