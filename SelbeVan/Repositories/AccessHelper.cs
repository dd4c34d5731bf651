/*
 * Runs SQL text and schema reads against OLE DB sources, and each call opens and disposes its own
 * connection from a connection string the caller supplies, so calls share no state. The two
 * DataTable query overloads wrap the read in a local transaction. They commit once the reader is
 * loaded and roll back on OleDbException. The schema readers and the generic overloads instead
 * turn a few recognised provider messages into DataBaseException, and the generic ones convert
 * rows to a typed list through DataConverter. Other OleDbExceptions are logged and swallowed, so
 * callers get an empty result, while exceptions of any other type propagate.
 */
using SelbeVan.InitException;
using SelbeVan.Utils;
using DalmeVel.Utilities;
using Repositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace SelbeVan.Repositories
{
    public class AccessHelper
    {
         private const string LogFormat = "SelbeVan.Repositories,OleDbHelper,";

        /// <summary>
        /// Returns every row the statement yields; when the failure happens before loading, the
        /// caller receives an empty table rather than an exception.
        /// </summary>
        public static   DataTable ExecuteQuery(string sql, string connectionString) {

            DataTable _dt = new DataTable();
            using (OleDbConnection _sqlConn = new OleDbConnection(connectionString))
            {
                OleDbTransaction _transaction = null;
                try
                {
                    _sqlConn.Open();
                    _transaction = _sqlConn.BeginTransaction();
                    OleDbCommand _cmd = new OleDbCommand(sql, _sqlConn);
                    // The command must carry the transaction explicitly, because ADO.NET refuses
                    // to execute a command on a connection with a pending local transaction that
                    // the command is not enlisted in.
                    _cmd.Transaction = _transaction;
                    using (OleDbDataReader reader = _cmd.ExecuteReader())
                    {
                        _dt.Load(reader);
                        // Commit runs only after Load has consumed the whole reader, so a failure
                        // while reading skips it and reaches the rollback below.
                        _transaction.Commit();
                    }
                }
                catch (OleDbException ex)
                {
                    // The transaction is still null when Open or BeginTransaction throws, so in
                    // that case there is nothing to roll back.
                    if (_transaction != null)
                    {
                        _transaction.Rollback();
                    }
                    LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                }
            }
            return _dt;
        
        }

        public static DataTable ExecuteQuery(string sql, string connectionString ,OleDbParameter[] paras)
        {

            DataTable _dt = new DataTable();
            using (OleDbConnection _sqlConn = new OleDbConnection(connectionString))
            {
                OleDbTransaction _transaction = null;
                try
                {
                    _sqlConn.Open();
                    _transaction = _sqlConn.BeginTransaction();
                    OleDbCommand _cmd = new OleDbCommand(sql, _sqlConn);
                    _cmd.Transaction = _transaction;
                    // OLE DB binds parameters by position, so the array order must match the order
                    // of the ? placeholders in sql; a null array throws ArgumentNullException,
                    // which this catch does not handle.
                    _cmd.Parameters.AddRange(paras);
                    using (OleDbDataReader reader = _cmd.ExecuteReader())
                    {
                        _dt.Load(reader);
                        _transaction.Commit();
                    }
                }
                catch (OleDbException ex)
                {
                    if (_transaction != null)
                    {
                        _transaction.Rollback();
                    }
                    LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                }
            }
            return _dt;
        }

        public static DataTable GetExcelSchemaTables(string connectionString)
        {
            DataTable _Dt = new DataTable();
            using (OleDbConnection _sqlConn = new OleDbConnection(connectionString))
            {
                try
                {

                    _sqlConn.Open();
                    
                    // Null restrictions ask the provider for every table it exposes, one row each,
                    // with the name in the TABLE_NAME column.
                    _Dt = _sqlConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                }
                catch (OleDbException ex)
                {
                    // Only this exact message text becomes a DataBaseException, with the original
                    // as inner exception; any other OleDbException is logged and an empty table is
                    // returned.
                    if (ex.Message.Contains("它已经被别的用户以独占方式打开，或没有查看数据的权限。"))
                    {
                        throw new DataBaseException("文件已在Excel（桌面）中打开。", ex);
                    }
                    else
                    {
                        LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                    }

                }
            }
            return _Dt;
        }

        public static DataTable GetExcelSchemaColumns(string connectionString, string tableName)
        {
            DataTable _Dt = new DataTable();
            using (OleDbConnection _sqlConn = new OleDbConnection(connectionString))
            {
                
                try
                {
                    _sqlConn.Open();
                    // The OLE DB Columns restrictions are ordered catalog, schema, table name,
                    // column name, so only the third slot filters: it returns the columns of
                    // tableName alone, or of every table when tableName is null.
                    string[] strarr = { null, null, tableName, null };
                        _Dt = _sqlConn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, strarr);

                }
                catch (OleDbException ex)
                {
                    if (ex.Message.Contains("它已经被别的用户以独占方式打开，或没有查看数据的权限。"))
                    {
                        throw new DataBaseException("文件已在Excel（桌面）中打开。", ex);
                    }
                    else if (ex.Message.Contains("Microsoft Jet 数据库引擎找不到对象"))
                    {
                        throw new DataBaseException("文件格式不正确，请重新导出。", ex);
                    }
                    else
                    {
                        LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                    }
                }
            }
            return _Dt;
        }


        /// <summary>
        /// Unlike the DataTable overloads, this one uses no transaction, and rows are converted
        /// only after the connection has been disposed.
        /// </summary>
        public static List<T> ExecuteQuery<T>(string sql, string connectionString, OleDbParameter[] paras)
        {

            DataTable _Dt = new DataTable();
            List<T> _lsT = new List<T>();

            using (OleDbConnection _sqlConn = new OleDbConnection(connectionString))
            {
                try
                {
                    _sqlConn.Open();
                    OleDbCommand _cmd = new OleDbCommand(sql, _sqlConn);
                    _cmd.Parameters.AddRange(paras);
                    using (OleDbDataReader reader = _cmd.ExecuteReader())
                    {
                        _Dt.Load(reader);
                    }
                }
                catch (OleDbException ex)
                {
                    if (ex.Message.Contains("它已经被别的用户以独占方式打开，或没有查看数据的权限。"))
                    {
                        throw new DataBaseException("文件已在Excel（桌面）中打开。", ex);
                    }
                    else
                    {
                        LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                    }
                }
            }
            // With zero rows, including after a swallowed error, conversion is skipped and the
            // empty list created above is returned, never null.
            if (_Dt.Rows.Count > 0)
            {
                _lsT = DataConverter.ConvertToList<T>(_Dt);
            }
            return _lsT;

        }

        public static List<T> ExecuteQuery<T>(string sql, string connectionString)
        {

            DataTable _Dt = new DataTable();
            List<T> _lsT = new List<T>();

            using (OleDbConnection _sqlConn = new OleDbConnection(connectionString))
            {
                try
                {
                    _sqlConn.Open();
                    OleDbCommand _cmd = new OleDbCommand(sql, _sqlConn);
                    using (OleDbDataReader reader = _cmd.ExecuteReader())
                    {
                        _Dt.Load(reader);
                    }
                }
                catch (OleDbException ex)
                {
                    if (ex.Message.Contains("它已经被别的用户以独占方式打开，或没有查看数据的权限。"))
                    {
                        throw new DataBaseException("文件已在Excel（桌面）中打开。", ex);
                    }
                    else
                    {
                        LogsUtils.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                    }
                }
            }
            if(_Dt.Rows.Count > 0)
            {
                _lsT = DataConverter.ConvertToList<T>(_Dt);
            }
          return _lsT;
     
        }

    }
}
