using System;
using Solletix.Db;
using Solletix.Db.Attributes;
using Solletix.Db.Interface;
using Xunit;

namespace KBVault.Tests
{
    public class SolletixDbTests
    {
        class NoTable : IMysqlTable
        {
            [MySqlField("Name")]
            public string Name { get; set; }
        }

        [MySqlTable("categories")]
        class NoFields : IMysqlTable
        {
            public string Name { get; set; }
        }

        [MySqlTable("categories")]
        class NoKey : IMysqlTable
        {
            [MySqlField("Name")]
            public string Name { get; set; }
        }

        [Fact]
        public void RefusesUnmappedClassesAndKeylessUpdateOrDelete()
        {
            Assert.Equal("Missing MySqlTable attribute", Assert.Throws<Exception>(() => MySqlDb.Insert(new NoTable())).Message);
            Assert.Equal("No mysql fields found", Assert.Throws<Exception>(() => MySqlDb.Insert(new NoFields())).Message);
            Assert.Throws<ArgumentNullException>(() => MySqlDb.Update(new NoKey { Name = "x" }));
            Assert.Throws<ArgumentNullException>(() => MySqlDb.Delete(new NoKey { Name = "x" }));
        }
    }
}
