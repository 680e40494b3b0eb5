/*
 * Maps rows of the categories table to objects, with Id as primary key and Name as a column.
 */
using System;
using Solletix.Db.Attributes;
using Solletix.Db.Interface;

namespace KBVault.DAL.Entities
{
    [MySqlTable("categories")]
    public class Category : IMysqlTable
    {
        [MySqlField("Id")]
        [MySqlPrimaryKey(true)]
        public Int32 Id { get; set; }

        [MySqlField("Name")]
        public string Name { get; set; }
    }
}
