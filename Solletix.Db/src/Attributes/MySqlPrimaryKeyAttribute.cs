using System;

namespace Solletix.Db.Attributes
{
    /// <summary>
    /// Schnittstelle: IMysqlTable
    /// Symbolisiert einen für das Mapping verwendeten PrimaryKey Wert und wie dieser in der Datenbank eingetragen ist.
    /// </summary>
    public class MySqlPrimaryKeyAttribute : Attribute
    {
        private bool isAutoIncrement;

        public bool IsAutoIncrement { get { return isAutoIncrement; } }

        /// <summary>
        /// Only auto-increment keys are left out of generated inserts and updates; a plain key is
        /// written like any other column.
        /// </summary>
        public MySqlPrimaryKeyAttribute(bool isAutoIncrementField = false)
        {
            this.isAutoIncrement = isAutoIncrementField;
        }
    }
}
