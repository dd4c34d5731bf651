/*
 * Builds, at construction, the SQLite script that creates the invoices and invoice_details tables
 * and exposes it through CreateSQLiteBase; the constructor does not set CheckColumnExists, so it
 * stays null until assigned.
 */
using SelbeVan.Utils;
using Repositories;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;

namespace SelbeVan.Repositories
{
    public  class RepositoriesManager:IRepositoriesManager
    {

        /// <summary>
        /// IF NOT EXISTS lets the script run again without touching tables that already exist;
        /// every column is TEXT, and only invoices has a primary key.
        /// </summary>
        private const string INVOICES_CREATE_SCRIPT =  @"CREATE  TABLE  IF NOT EXISTS 'invoices' ('id' TEXT PRIMARY KEY  NOT NULL , 'fpdm' TEXT, 'fphm' TEXT, 'fplx' TEXT, 'gfmc' TEXT, 'gfsh' TEXT, 'gfdz' TEXT, 'gfyh' TEXT, 'kpje' TEXT, 'kpsl' TEXT, 'kpse' TEXT, 'kprq' TEXT, 'skr' TEXT, 'fhr' TEXT, 'kpr' TEXT, 'mw' TEXT, 'xfmc' TEXT, 'xfsh' TEXT, 'xfdz' TEXT, 'xfyh' TEXT, 'kpjh' TEXT, 'bz' TEXT, 'zfbz' TEXT, 'qdbz' TEXT, 'billcode' TEXT, 'createddate' TEXT, 'status' TEXT, 'extracteddate' TEXT);";
        private const string INVOICES_DETAILS_CREATE_SCRIPT =  @"CREATE  TABLE IF NOT EXISTS 'invoice_details' ('id' TEXT, 'invoice_id' TEXT, 'spbm' TEXT, 'spmc' TEXT, 'spgg' TEXT, 'spdw' TEXT, 'spsm' TEXT, 'spsl' TEXT, 'spslv' TEXT, 'spje' TEXT, 'spse' TEXT, 'spdj' TEXT, 'hsjbj' TEXT, 'zkhbj' TEXT, 'flbm' TEXT);";
        
        public  StringBuilder CreateSQLiteBase { get; set; }
        public Dictionary<string, List<string>> CheckColumnExists { get; set; }

        public RepositoriesManager()
        {
                StringBuilder _createSQLiteBase = new StringBuilder();
                _createSQLiteBase.Append(INVOICES_CREATE_SCRIPT);
                // Each script ends with a semicolon, so the concatenation forms two separate
                // statements, invoices first.
                _createSQLiteBase.Append(INVOICES_DETAILS_CREATE_SCRIPT);
                this.CreateSQLiteBase = _createSQLiteBase;
        }

    }
}
