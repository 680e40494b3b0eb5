/*
 * Reads the mapping attributes off an object's type and public properties and turns them into
 * column descriptors for building SQL, and also copies query rows back into properties. Table and
 * column names come from the first matching attribute, or an empty string when there is none,
 * which callers treat as "not mapped". GetColumns captures each mapped property's current value
 * together with its key, auto-increment and ignore flags. CreateObjectFromDataRow works the other
 * way, matching the same mapped properties to row columns by their attribute names.
 */
using Solletix.Db.Attributes;
using Solletix.Db.Interface;
using Solletix.Db.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Solletix.Db.Extensions
{
    /// <summary>
    /// Stellt Erweiterungsmethoden zur
    /// Verfügung um Attribute von Klassen auszulesen.
    /// </summary>
    public static class AttributesExtension
    {
        /// <summary>
        /// Looks at attributes on the runtime type, including inherited ones; a type without a
        /// table attribute gives an empty string, which the CRUD methods reject.
        /// </summary>
        public static string GetMySqlTableName(this object obj)
        {
            Type type = obj.GetType();
            object[] attributes = type.GetCustomAttributes(true);
            foreach (object attribute in attributes) 
            {
                MySqlTableAttribute tableAttribute = attribute as MySqlTableAttribute;
                if(tableAttribute != null)
                {
                    return tableAttribute.TableName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first field attribute's name; an unmapped property gives an empty string,
        /// and GetColumns and CreateObjectFromDataRow skip such properties.
        /// </summary>
        public static string GetMySqlColumnName(this MemberInfo member)
        {
            object[] attributes = member.GetCustomAttributes(true);
            foreach (object attribute in attributes)
            {
                MySqlFieldAttribute fieldAttribute = attribute as MySqlFieldAttribute;
                if (fieldAttribute != null)
                {
                    return fieldAttribute.FieldName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Null means the member is not a key; both key checks below rely on this.
        /// </summary>
        private static MySqlPrimaryKeyAttribute GetPrimaryKeyAttribute(this MemberInfo member)
        {
            object[] attributes = member.GetCustomAttributes(true);
            foreach (object attribute in attributes)
            {
                MySqlPrimaryKeyAttribute primaryKeyAttribute = attribute as MySqlPrimaryKeyAttribute;
                if (primaryKeyAttribute != null)
                {
                    return primaryKeyAttribute;
                }
            }
            return null;
        }

        public static bool IsPrimaryKeyField(this MemberInfo member)
        {
            return GetPrimaryKeyAttribute(member) != null;
        }

        public static bool IgnoreOnUpdate(this MemberInfo member)
        {
            object[] attributes = member.GetCustomAttributes(true);
            foreach (object attribute in attributes)
            {
                MySqlIgnoreOnUpdate ignoreAttribute = attribute as MySqlIgnoreOnUpdate;
                if (ignoreAttribute != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only for key members whose attribute was constructed with true; a plain field or a
        /// key using the default argument gives false.
        /// </summary>
        public static bool IsAutoIncrementField(this MemberInfo member)
        {
            MySqlPrimaryKeyAttribute primaryKeyAttribute = GetPrimaryKeyAttribute(member);
            return primaryKeyAttribute != null && primaryKeyAttribute.IsAutoIncrement;
        }

        /// <summary>
        /// Only public instance properties declared directly on the concrete type are read, so
        /// mapped properties of a base class are not included.
        /// </summary>
        public static List<MysqlColumnDescriptor> GetColumns(this IMysqlTable obj)
        {
            List<MysqlColumnDescriptor> list = new List<MysqlColumnDescriptor>();
            MemberInfo[] memberinfo = obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public).Where(mx => mx.MemberType == MemberTypes.Property).ToArray();
            foreach (var member in memberinfo)
            {
                string field = member.GetMySqlColumnName();
                if (!string.IsNullOrEmpty(field))
                {
                    // The value is read through TypeDescriptor by property name at call time;
                    // later changes to the object do not reach the descriptor.
                    PropertyDescriptor descriptor = TypeDescriptor.GetProperties(obj)[member.Name];
                    MysqlColumnDescriptor column = new MysqlColumnDescriptor() 
                    {
                        IsAutoIncrement = member.IsAutoIncrementField(),
                        IsPrimaryKey = member.IsPrimaryKeyField(),
                        ColumnName = member.GetMySqlColumnName(),
                        IgnoreOnUpdate = member.IgnoreOnUpdate(),
                        Value = descriptor.GetValue(obj)
                    };
                    list.Add(column);
                }
            }
            return list;
        }

        private static bool IsNullableType(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>));
        }

        /// <summary>
        /// Fills an existing object from one row; properties without a field attribute, and columns
        /// holding DBNull, leave the current property value untouched.
        /// </summary>
        public static void CreateObjectFromDataRow(this IMysqlTable obj, DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row"); 
            MemberInfo[] memberinfo = obj.GetType().GetMembers(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public).Where(mx => mx.MemberType == MemberTypes.Property).ToArray();
            foreach (var member in memberinfo)
            {
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(obj)[member.Name];
                string field = member.GetMySqlColumnName();
                if (!string.IsNullOrEmpty(field))
                {
                    // The indexer looks the column up by the mapped name, so a mapped property
                    // with no matching column in the row makes this throw.
                    if (row[field] != DBNull.Value)
                    {
                        // Convert.ChangeType cannot target Nullable<T>, so an int? property is
                        // converted to int first; a row value "42" becomes the int 42, which the
                        // setter then stores in the int? property.
                        Type t = IsNullableType(descriptor.PropertyType) ? Nullable.GetUnderlyingType(descriptor.PropertyType) : descriptor.PropertyType;
                        object safeValue = Convert.ChangeType(row[field], t);                        
                        descriptor.SetValue(obj, safeValue);
                    }
                }
            }
        }
    }    
}
