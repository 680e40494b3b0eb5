/*
 * Tests MySqlDb itself: mapping errors for badly attributed classes, that failing queries return
 * their pooled connection, and that parallel queries with separate parameter sets each get their
 * own result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;
using Solletix.Db;
using Solletix.Db.Attributes;
using Solletix.Db.Interface;
using Xunit;

namespace KBVault.Tests
{
    public class SolletixDbTests
    {
        /// <summary>
        /// Lacks the MySqlTable attribute, so Insert throws "Missing MySqlTable attribute".
        /// </summary>
        class NoTable : IMysqlTable
        {
            [MySqlField("Name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Names a table but marks no property with MySqlField, so Insert finds no columns.
        /// </summary>
        [MySqlTable("categories")]
        class NoFields : IMysqlTable
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Has a mapped column but no primary key, and Update and Delete must throw
        /// ArgumentNullException.
        /// </summary>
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

        [Fact]
        public void FailedQueriesGiveTheirConnectionBack()
        {
            // With one pooled connection, each query takes the same one unless a failure kept it.
            MySqlConnection.ClearAllPools();
            // CONNECTION_ID() is the server's id for the current session, which is compared before
            // and after each failure.
            object ConnectionId() => MySqlDb.Select("Select CONNECTION_ID() Id", null).Rows[0]["Id"];
            object id = ConnectionId();
            Assert.ThrowsAny<Exception>(() => MySqlDb.Select("Select * From no_such_table", null));
            Assert.Equal(id, ConnectionId());
            Assert.ThrowsAny<Exception>(() => MySqlDb.Insert("Insert Into no_such_table(Id) Values(1)", null));
            Assert.Equal(id, ConnectionId());
            Assert.ThrowsAny<Exception>(() => MySqlDb.ExecuteQuery("Delete From no_such_table", null));
            Assert.Equal(id, ConnectionId());
        }

        [Fact]
        public void QueriesOnSeveralThreadsAtOnceEachSucceed()
        {
            // Eight tasks each send 50 queries with their own parameter collection, and each must
            // read its own n back.
            var tasks = Enumerable.Range(0, 8).Select(n => Task.Run(() =>
            {
                var parameters = new MysqlParameterCollection();
                parameters.Add("N", n);
                for (int i = 0; i < 50; i++)
                    Assert.Equal(n.ToString(), MySqlDb.Select("Select @N N", parameters).Rows[0]["N"]);
            })).ToArray();
            // WaitAll rethrows any failed assertion from a task, so the test fails too.
            Task.WaitAll(tasks);
        }
    }
}
