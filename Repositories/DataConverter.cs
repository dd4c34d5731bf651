/*
 * Turns query results into typed objects by reflection. ConvertToList copies the DataTable's rows
 * into a list, and ConvertTo builds one object per row through CreateItem. CreateItem fills each
 * public property whose DataFieldAttribute names a column of the row, converting common scalar
 * types with fallback values. Errors are logged through Logger rather than thrown: once per failed
 * conversion run in ConvertTo, and once per failing property in CreateItem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DalmeVel.Models;
using DalmeVel.Utilities;

namespace Repositories
{
    /// <summary>
    /// 表格数据转换器
    /// </summary>
    public static class DataConverter
    {
        #region 检索数据库转化为对象列表
        /// <summary>
        /// 将表格类型转换为对象
        /// </summary>
        /// <typeparam name="T">转换之后的类型</typeparam>
        /// <param name="table">表格类型</param>
        /// <returns>转换结果列表</returns>
        public static List<T> ConvertToList<T>(DataTable table)
        {
            // A null table gives null, not an empty list.
            if (table == null)
            {
                return null;
            }

            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }

            // ConvertTo also returns null for a table with no rows, so callers see null both for a
            // missing table and for an empty one.
            return ConvertTo<T>(rows);
        }

        /// <summary>
        /// 将行类型转换为对象
        /// </summary>
        /// <typeparam name="T">转换之后的类型</typeparam>
        /// <param name="rows">行集合</param>
        /// <returns>转换结果列表</returns>
        private static List<T> ConvertTo<T>(IList<DataRow> rows)
        {
            List<T> list = null;
            try
            {
                // The list is created only when there is at least one row. If an exception escapes
                // CreateItem, it is logged and the items added before it are returned.
                if (rows != null && rows.Count > 0)
                {
                    list = new List<T>();
                    foreach (DataRow row in rows)
                    {
                        T item = CreateItem<T>(row);
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
            }

            return list;
        }

        /// <summary>
        /// 转换行到对象
        /// </summary>
        /// <typeparam name="T">转换之后的类型</typeparam>
        /// <param name="row">行</param>
        /// <returns>转换结果</returns>
        private static T CreateItem<T>(DataRow row) 
        {
            // Stays default(T) (null for a reference type) when row is null or when creating the
            // instance throws, for example because T has no public parameterless constructor.
            T item = default(T);
            if (row != null)
            {
                try
                {
                    item = Activator.CreateInstance<T>();
                    // Only public instance properties are considered, and each one is matched by
                    // its attribute, not by its own name.
                    PropertyInfo[] properties = item.GetType().GetProperties();
                    if (properties != null)
                    {
                        // Outer loop over columns, inner loop over properties. Example: with
                        // columns a and b, property P tagged for b and property Q tagged for a,
                        // column a checks P and then sets Q, and column b sets P.
                        foreach (DataColumn column in row.Table.Columns)
                        {
                            foreach (PropertyInfo property in properties)
                            {
                                try
                                {
                                    var propertyAttributes = property.GetCustomAttributes(typeof(DataFieldAttribute), false);
                                    // The match is an exact, case-sensitive string comparison
                                    // between the attribute's ColumnName and the column name.
                                    var queriedAttribute = from a in propertyAttributes
                                                           where (a as DataFieldAttribute).ColumnName == column.ColumnName
                                                           select a;
                                    // The query result itself is never null, so Count() > 0 is the
                                    // real test.
                                    if (queriedAttribute != null && queriedAttribute.Count() > 0)
                                    {
                                        var value = row[column.ColumnName];
                                        // The switch keys on the property type's full name.
                                        // Nullable types and enums fall to default and receive the
                                        // raw cell value, which is DBNull for a NULL cell; a type
                                        // that cannot take that value makes SetValue throw, and
                                        // the inner catch logs it.
                                        switch (property.PropertyType.FullName.ToString())
                                        {
                                            case "System.String":
                                                property.SetValue(item, value.GetDefaultString(string.Empty), null);
                                                break;

                                            case "System.Int32":
                                                property.SetValue(item, value.GetDefaultInt32(0), null);
                                                break;

                                            case "System.Int64":
                                                property.SetValue(item, value.GetDefaultInt64(0), null);
                                                break;

                                            case "System.DateTime":
                                                // The fallback 0001-01-01 at midnight is
                                                // DateTime.MinValue.
                                                property.SetValue(item, value.GetDefaultDateTime(Convert.ToDateTime("0001-01-01")), null);
                                                break;

                                            case "System.Boolean":
                                                property.SetValue(item, value.GetDefaultBoolean(false), null);
                                                break;

                                            case "System.Double":
                                                property.SetValue(item, value.GetDefaultDouble(0D), null);
                                                break;

                                            case "System.Decimal":
                                                property.SetValue(item, value.GetDefaultDecimal(0M), null);
                                                break;

                                            default:
                                                property.SetValue(item, value, null);
                                                break;
                                        }
                                        // Stops at the first property bound to this column, so a
                                        // column fills at most one property even if several name
                                        // it.
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // When a property fails, the break is skipped, so the
                                    // remaining properties are still checked for this same column.
                                    Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                                }
                            }
                        }
                    } 
                }
                catch (Exception ex)
                {
                    Logger.WriteLog(LogLevel.Error, ex.Message + ex.StackTrace);
                }
            }

            return item;
        }
        #endregion
    }
}
