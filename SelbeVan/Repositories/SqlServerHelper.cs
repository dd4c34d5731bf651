/*
 * Runs SQL text against SQL Server, and each call opens its own connection and wraps the read in a
 * local transaction that is committed after the reader is loaded. On SqlException it rolls back
 * and logs the error. It then picks a DataBaseException message from the error number, shows it
 * through ResultMsgWindow.ShowDialog and returns the table, which is empty when the failure came
 * before loading. Exceptions other than SqlException propagate.
 */
using SelbeVan.InitException;
using SelbeVan.Ui;
using SelbeVan.Utils;
using DalmeVel.Utilities;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace SelbeVan.Repositories
{
   public class SqlServerHelper
    {

         private const string LogFormat = "SelbeVan.Repositories,SqlDbHelper,";
        
        public static DataTable ExecuteQuery(string sql, string connectionString) {

            DataTable _dt = new DataTable();
          
            using (SqlConnection _sqlConn = new SqlConnection(connectionString))
            {
                SqlTransaction _transaction = null;
                try
                {
                    _sqlConn.Open();
                    _transaction = _sqlConn.BeginTransaction();
                    SqlCommand _cmd = new SqlCommand(sql, _sqlConn);
                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless the command is enlisted in that transaction.
                    _cmd.Transaction = _transaction;
                    using (SqlDataReader reader = _cmd.ExecuteReader())
                    {
                        _dt.Load(reader);
                        _transaction.Commit();
                        
                    }
                }
                catch (SqlException ex)
                {
                    if (_transaction != null)
                    {
                        _transaction.Rollback();
                    }
                    LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                    string _errMsg = string.Empty;
                    // Error number 18456 selects ErrorLogin, 4060 selects ErrorOpen, and any other
                    // number selects ErrorOther.
                    if (ex.Number == 18456)
                    {
                        _errMsg = DataBaseException.ErrorLogin;
                    }
                    else if (ex.Number == 4060)
                    {
                        _errMsg = DataBaseException.ErrorOpen;
                    }
                    else
                    {
                        _errMsg = DataBaseException.ErrorOther;
                    }
                    // The dialog opens only after the rollback and the log entry, so the
                    // transaction has already ended while the user reads the message.
                    new ResultMsgWindow(_errMsg).ShowDialog();
                 
                }
            }
            return _dt;
       }

        public static DataTable ExecuteQuery(string sql, string connectionString,SqlParameter[] paras)
        {
            DataTable _dt = new DataTable();

            using (SqlConnection _sqlConn = new SqlConnection(connectionString))
            {
                SqlTransaction _transaction = null;
                try
                {
                    _sqlConn.Open();
                    _transaction = _sqlConn.BeginTransaction();
                    SqlCommand _cmd = new SqlCommand(sql, _sqlConn);
                    _cmd.Transaction = _transaction;
                    // SqlClient binds parameters by name, so the array order does not matter, but
                    // each @name in sql needs a matching parameter; a null array throws
                    // ArgumentNullException, which the catch does not handle.
                    _cmd.Parameters.AddRange(paras);
                    using (SqlDataReader reader = _cmd.ExecuteReader())
                    {
                        _dt.Load(reader);
                        _transaction.Commit();
                    }
                }
                catch (SqlException ex)
                {
                    if (_transaction != null)
                    {
                        _transaction.Rollback();
                    }
                    LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                    string _errMsg = string.Empty;
                    if (ex.Number == 18456)
                    {
                        _errMsg = DataBaseException.ErrorLogin;
                    }
                    else if (ex.Number == 4060)
                    {
                        _errMsg = DataBaseException.ErrorOpen;
                    }
                    else
                    {
                        _errMsg = DataBaseException.ErrorOther;
                    }
                    new ResultMsgWindow(_errMsg).ShowDialog();

                }
            }
            return _dt;
        }
    }
}
