using System;

namespace Solletix.Db.Attributes
{
    /// <summary>
    /// Schnittstelle: IMysqlTable
    /// Symbolisiert eine Tabelle in einer Datenbank und enthält den in der Datenbank verwendeten Namen.
    /// </summary>
    public class MySqlTableAttribute : Attribute  
    {
        private string tableName;

        public string TableName { get { return this.tableName; } }

        /// <summary>
        /// The name is inserted into generated SQL text as given, so it must match the table name
        /// in the database.
        /// </summary>
        public MySqlTableAttribute(string tableName) { this.tableName = tableName; }
    }
}
