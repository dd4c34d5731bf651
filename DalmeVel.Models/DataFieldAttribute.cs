/*
 * Tags a property with a column name; AllowMultiple lets one property carry several such tags.
 */
using System;

namespace DalmeVel.Models
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class DataFieldAttribute : Attribute
    {
        public string ColumnName { get; set; }

        public DataFieldAttribute(string columnName)
        {
            ColumnName = columnName;
        }
    }
}
