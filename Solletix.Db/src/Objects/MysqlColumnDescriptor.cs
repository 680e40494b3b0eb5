/*
 * Holds one mapped property's column name, current value, and key, auto-increment and update
 * flags, as GetColumns produces them.
 */
namespace Solletix.Db.Objects
{
    public class MysqlColumnDescriptor
    {
        public bool IsAutoIncrement { get; set; }
        public bool IsPrimaryKey { get; set; }
        public string ColumnName { get; set; }
        public object Value { get; set; }
        public bool IgnoreOnUpdate { get; set; }
    }
}
