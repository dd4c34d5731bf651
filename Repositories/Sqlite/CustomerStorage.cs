/*
 * Reads and writes customer records in the customers table. Reads go through
 * SQLiteHelper.ExecuteQuery and copy each row into a Customer by column position, so they depend
 * on the column order of the customers CREATE TABLE script in InitialSQLiteDB. Writes bind the
 * shared parameter set from Parameters and count as successful only when exactly one row changed.
 * Create looks the id up first and refuses one that already exists.
 */
using DalmeVel.Models;
using DalmeVel.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace Repositories.Sqlite
{
    internal class CustomerStorage : ICustomerStorage
    {
        private const string LogFormat = "Repositories.Sqlite,CustomerStorage,";

        /// <summary>
        /// 查询所有客户。
        /// </summary>
        /// <returns>客户信息</returns>
        public List<Customer> GetAllCustomers()
        {
            List<Customer> list = new List<Customer>();
            string sql = "SELECT * FROM customers";

            // SELECT * returns columns in table order. Columns appended later by ALTER TABLE come
            // after index 11 and are ignored here.
            DataTable dt = SQLiteHelper.ExecuteQuery(sql);
            foreach (DataRow dr in dt.Rows)
            {
                Customer customer = new Customer();
                // Positions 0 to 11 follow id, name, gsswdjNo, ExistInLocal, IsApplyByNetwork,
                // BeginDataState, InInvoiceState, OutInvoiceState, DeclarationState, TaxDate,
                // Code, CustomerState. Columns 0 to 2 use ToString, which turns a NULL cell into
                // an empty string.
                customer.id = dr[0].ToString().Trim();
                customer.name = dr[1].ToString().Trim();
                customer.gsswdjNo = dr[2].ToString().Trim();
                // The raw cell goes to Convert.ToBoolean, so ExistInLocal needs a non-NULL value
                // in every row for this method to finish.
                customer.ExistInLocal = Convert.ToBoolean(dr[3]);
                customer.IsApplyByNetwork = dr[4].GetDefaultString(string.Empty).Trim();
                // Several columns map to properties with other names: BeginDataState to QcyeState,
                // InInvoiceState to JxfpState, OutInvoiceState to XxfpState, DeclarationState to
                // SbState, and CustomerState (index 11) to KhxxState.
                customer.QcyeState = dr[5].GetDefaultString(string.Empty).Trim();
                customer.JxfpState = dr[6].GetDefaultString(string.Empty).Trim();
                customer.XxfpState = dr[7].GetDefaultString(string.Empty).Trim();
                customer.SbState = dr[8].GetDefaultString(string.Empty).Trim();
                customer.TaxDate = dr[9].GetDefaultString(string.Empty).Trim();
                customer.code = dr[10].GetDefaultString(string.Empty).Trim();
                customer.KhxxState = dr[11].GetDefaultString(string.Empty).Trim();


                list.Add(customer);
            }

            return list;
        }

        /// <summary>
        /// 根据客户ID查询客户。
        /// </summary>
        /// <param name="id">客户ID</param>
        /// <returns>客户信息</returns>
        public Customer GetCustomerByID(string id)
        {
            // Stays null when no row matches. Because id is the primary key, at most one row can
            // match.
            Customer customer = null;
            string sql = "SELECT * FROM customers WHERE ID = @ID";
            // The id is bound as a parameter, not pasted into the SQL text.
            SQLiteParameter para = new SQLiteParameter("@ID", id);
            DataTable dt = SQLiteHelper.ExecuteQuery(sql, new SQLiteParameter[] { para });
            foreach (DataRow dr in dt.Rows)
            {
                customer = new Customer();
                customer.id = dr[0].ToString().Trim();
                customer.name = dr[1].ToString().Trim();
                customer.gsswdjNo = dr[2].ToString().Trim();
                customer.ExistInLocal = Convert.ToBoolean(dr[3]);
                customer.IsApplyByNetwork = dr[4].GetDefaultString(string.Empty).Trim();
                customer.QcyeState = dr[5].GetDefaultString(string.Empty).Trim();
                customer.JxfpState = dr[6].GetDefaultString(string.Empty).Trim();
                customer.XxfpState = dr[7].GetDefaultString(string.Empty).Trim();
                customer.SbState = dr[8].GetDefaultString(string.Empty).Trim();
                customer.TaxDate = dr[9].GetDefaultString(string.Empty).Trim();
                customer.code = dr[10].GetDefaultString(string.Empty).Trim();
                customer.KhxxState = dr[11].GetDefaultString(string.Empty).Trim();
            }

            return customer;
        }

        /// <summary>
        /// 保存客户信息。
        /// </summary>
        /// <param name="customer">客户信息</param>
        /// <returns>保存成功与否</returns>
        public bool Create(Customer customer)
        {
            bool success = false;

            // The existence check and the INSERT run on separate connections. A duplicate id
            // stored in between is still rejected by the primary key, which yields -1 and so
            // false.
            Customer existingCustomer = GetCustomerByID(customer.id);
            if (existingCustomer != null)
            {
                return false;
            }


            // VALUES has no column list and is positional. It succeeds only while customers has
            // exactly these twelve columns in this order, and the parameter names are the ones
            // Parameters supplies.
            string sql = @"INSERT INTO customers VALUES(@ID,
                                                          @Name,
                                                          @gsswdjNo,
                                                          @ExistInLocal,
                                                          @IsApplyByNetwork,
                                                          @BeginDataState,
                                                          @InInvoiceState,
                                                          @OutInvoiceState,
                                                          @DeclarationState,
                                                          @TaxDate,
                                                          @Code,
                                                          @CustomerState)";
            SQLiteParameter[] para = Parameters(customer);

            int result = SQLiteHelper.ExecuteNonQuery(sql, para);
            // ExecuteNonQuery returns -1 when SQLite rejects the insert, so any result other than
            // one row counts as failure.
            if (1 == result)
            {
                success = true;
            }

            return success;
        }
        /// <summary>
        /// The customer's values under the parameter names that Create and Update use.
        /// </summary>
        private static SQLiteParameter[] Parameters(Customer customer)
        {
            // Create binds all twelve values in column order. Update uses @ID only in its WHERE
            // clause and the other eleven in SET.
            return new SQLiteParameter[] {new SQLiteParameter("@ID", customer.id),
                                                            new SQLiteParameter("@Name", customer.name),
                                                            new SQLiteParameter("@gsswdjNo", customer.gsswdjNo),
                                                            new SQLiteParameter("@ExistInLocal",customer.ExistInLocal),
                                                            new SQLiteParameter("@IsApplyByNetwork",customer.IsApplyByNetwork),
                                                            new SQLiteParameter("@BeginDataState",customer.QcyeState),
                                                            new SQLiteParameter("@InInvoiceState",customer.JxfpState),
                                                            new SQLiteParameter("@OutInvoiceState",customer.XxfpState),
                                                            new SQLiteParameter("@DeclarationState",customer.SbState),
                                                            new SQLiteParameter("@TaxDate",customer.TaxDate),
                                                            new SQLiteParameter("@Code",customer.code),
                                                            new SQLiteParameter("@CustomerState",customer.KhxxState)
                                                        };
        }

        /// <summary>
        /// 更新客户信息。
        /// </summary>
        /// <param name="customer">客户信息</param>
        /// <returns>保存成功与否</returns>
        public bool Update(Customer customer)
        {
            bool success = false;

            // One UPDATE in one transaction: an unknown id changes no row and gives false, and a
            // failed write leaves the stored customer as it was.
            string sql = @"UPDATE customers SET name = @Name,
                                                      gsswdjNo = @gsswdjNo,
                                                      ExistInLocal = @ExistInLocal,
                                                      IsApplyByNetwork = @IsApplyByNetwork,
                                                      BeginDataState = @BeginDataState,
                                                      InInvoiceState = @InInvoiceState,
                                                      OutInvoiceState = @OutInvoiceState,
                                                      DeclarationState = @DeclarationState,
                                                      TaxDate = @TaxDate,
                                                      Code = @Code,
                                                      CustomerState = @CustomerState
                                 WHERE id = @ID";
            SQLiteParameter[] para = Parameters(customer);

            if (1 == SQLiteHelper.ExecuteNonQuery(sql, para))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// 根据客户ID删除客户。
        /// </summary>
        /// <param name="id">客户ID</param>
        /// <returns></returns>
        public bool Delete(string id)
        {
            bool success = false;
            // Matches on the primary key, so at most one row goes. An unknown id deletes nothing,
            // gives 0 and returns false.
            string sql = "delete from customers where id = @ID";
            SQLiteParameter[] para = new SQLiteParameter[] { new SQLiteParameter("@ID", id) };

            int result = SQLiteHelper.ExecuteNonQuery(sql, para);
            if (1 == result)
            {
                success = true;
            }

            return success;
        }
    }
}
