/*
 * Reads every row of the SQLite invoice_details table through the common storage's ExecuteQuery
 * and maps each one into an InvoicesClassStatisticxx, trimming all values.
 */
using SelbeVan.Models;
using System.Collections.Generic;
using System.Data;
using DalmeVel.Utilities;
using Repositories;

namespace SelbeVan.Repositories.Sqlite.Storages
{
    /// <summary>
    /// Local store of invoice detail lines (table invoice_details).
    /// </summary>
    class LocalInvoicesDetailsxxStorage: ILocalInvoicesDetailsStorage
    {
        #region public List<InvoicesClassStatisticxx> GetAllInvoicesDetailsxx()
        /// <summary>
        /// 获取全部发票明细：每条明细行的商品名称、税率、金额、税额和价税合计
        /// </summary>
        public List<InvoicesClassStatisticxx> GetAllInvoicesDetailsxx()
        {
            List<InvoicesClassStatisticxx> ics = new List<InvoicesClassStatisticxx>();
            // The columns are TEXT, but SQLite's + converts its operands to numbers, so spje
            // '100.00' and spse '13.00' give jjhj 113.0.
            string strSql = @"select spmc,spslv,spje,spse,(spje + spse) as jjhj from invoice_details";
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql);
            foreach (DataRow dr in dt.Rows)
            {
                InvoicesClassStatisticxx inv = new InvoicesClassStatisticxx();
                // Values are read by position, so these indexes must follow the column order of
                // the select above.
                inv.Spmc = dr[0].GetDefaultString().Trim();
                inv.Sl = dr[1].GetDefaultString("0").Trim();
                inv.Hzje = dr[2].GetDefaultString("0").Trim();
                inv.Hzse = dr[3].GetDefaultString("0").Trim();
                inv.Jjhj = dr[4].GetDefaultString("0").Trim();
                ics.Add(inv);
            }
            return ics;
        }
        #endregion
    }
}
