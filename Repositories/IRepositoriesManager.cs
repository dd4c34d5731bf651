/*
 * Declares two settable properties: a StringBuilder and a dictionary from string keys to string
 * lists.
 */
using System.Collections.Generic;
using System.Text;


namespace Repositories
{
    public interface IRepositoriesManager
    {
        StringBuilder CreateSQLiteBase { get; set; }
        Dictionary<string, List<string>> CheckColumnExists { get; set; }
    }
}
