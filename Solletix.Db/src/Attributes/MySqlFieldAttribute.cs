using System;

namespace Solletix.Db.Attributes
{
    /// <summary>
    /// Schnittstelle: IMysqlTable
    /// Symbolisiert ein Feld in der Datenbank und enthält den Namen des Feldes.
    /// </summary>
    public class MySqlFieldAttribute : Attribute
    {
        private string fieldName;
        public string FieldName { get { return this.fieldName; } }

        /// <summary>
        /// The name serves both as the column name in SQL and, with a prefix, as the parameter
        /// name.
        /// </summary>
        public MySqlFieldAttribute(string fieldName) { this.fieldName = fieldName; }
    }
}
