/*
 * Maps attributed objects to MySQL statements and runs them, along with raw parameterized queries.
 * The CRUD methods read the table name and column descriptors from the object, build SQL text with
 * named placeholders, and pass it with a parameter collection to Select, Insert or ExecuteQuery.
 * Each of those opens a fresh connection from the application settings, runs one command and
 * closes it in a finally block, so no connection stays open between calls. Primary key columns
 * make up the WHERE clause of update, delete and get.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Solletix.Db.Extensions;
using Solletix.Db.Interface;
using Solletix.Db.Objects;
using NLog;

namespace Solletix.Db
{
    /// <summary>
    /// All members are static; the only per-call state is the per-thread connection field.
    /// </summary>
    public class MySqlDb
    {
        /// <summary>
        /// One connection for each thread's calls; each Connect replaces it with a new instance built
        /// from configuration.
        /// </summary>
        [ThreadStatic]
        static MySqlConnection connection = null;

        private static Logger Log = LogManager.GetCurrentClassLogger();

        #region Connection
        /// <summary>
        /// Reads the four app settings and replaces the calling thread's connection with a new,
        /// unopened one; Connect calls this before every open.
        /// </summary>
        public static void SetServerPrefencesFromConfig()
        {
            SetServerPrefences(
                ConfigurationManager.AppSettings["MySqlServer"],
                ConfigurationManager.AppSettings["MySqlUser"],
                ConfigurationManager.AppSettings["MySqlPassword"],
                ConfigurationManager.AppSettings["MysqlDatabase"]);
        }

        private static void SetServerPrefences(string server, string user, string password, string database)
        {
            // Settings go into the connection string as given; string.Format turns a missing
            // (null) setting into an empty value.
            connection = new MySqlConnection(string.Format("SERVER={0};DATABASE={1};UID={2};PASSWORD={3};", server, database, user, password));
        }

        /// <summary>
        /// Every call creates and opens a new connection for the current thread, so commands must
        /// be created after it, since they bind the instance held at that moment.
        /// </summary>
        private static void Connect()
        {
            SetServerPrefencesFromConfig();
            connection.Open();
        }

        private static void Disconnect()
        {
            // Called from each query method's finally block, so the connection is closed even when
            // the command throws.
            connection.Close();
        }
        #endregion

        #region Query
        /// <summary>
        /// Runs a query and copies the whole result into a DataTable, so the reader and connection
        /// can be closed before returning; a null collection means no parameters.
        /// </summary>
        public static DataTable Select(string query, MysqlParameterCollection collection)
        {
            try
            {
                Connect();
                MySqlCommand command = new MySqlCommand(query, connection);
                if (collection != null)
                {
                    foreach (var param in collection.Parameters)
                        command.Parameters.Add(param);
                }
                MySqlDataReader dataReader = command.ExecuteReader();
                DataTable dataTable = new DataTable();
                // Columns are created from the reader's field names before Load fills the rows;
                // each column added by name alone has DataColumn's default type, string.
                dataTable.Columns.Clear();
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    dataTable.Columns.Add(dataReader.GetName(i));
                }
                dataTable.Load(dataReader);
                return dataTable;
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown unchanged; the connection is closed either way.
                Log.Error(ex.Message);
                throw;
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Executes a insert query on MySqlDb and return the last inserted ID
        /// </summary>
        /// <param name="query">SQL Query string with parameters</param>
        /// <param name="collection">Parameters</param>
        /// <returns>Last inserted ID</returns>
        public static long Insert(string query, MysqlParameterCollection collection)
        {
            try
            {
                Connect();
                MySqlCommand command = new MySqlCommand(query, connection);
                if (collection != null)
                {
                    foreach (var param in collection.Parameters)
                        command.Parameters.Add(param);
                }
                command.ExecuteNonQuery();
                // LastInsertedId is the id MySQL generated for this command's insert; it is read
                // before the finally block closes the connection.
                return command.LastInsertedId;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Vorsicht: Kein Return value!
        /// </summary>
        public static void ExecuteQuery(string query, MysqlParameterCollection collection)
        {
            try
            {
                Connect();
                MySqlCommand command = new MySqlCommand(query, connection);
                if (collection != null)
                {
                    foreach (var param in collection.Parameters)
                        command.Parameters.Add(param);
                }
                // The affected-row count returned here is discarded.
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
            finally
            {
                Disconnect();
            }
        }
        #endregion

        #region QueryBuilder

        private static string CreateWhereParameterString(List<MysqlColumnDescriptor> list, ref MysqlParameterCollection queryParams)
        {
            string whereParameters = string.Empty;
            foreach (var col in list.Where(col => col.IsPrimaryKey))
            {
                queryParams.Add("p_" + col.ColumnName, col.Value);
                if (!string.IsNullOrEmpty(whereParameters))
                {
                    whereParameters += " And ";
                }
                whereParameters += col.ColumnName + " = @p_" + col.ColumnName;
            }
            return whereParameters;
        }
        #endregion

        #region CRUD
        /// <summary>
        /// Inserts the specified object into the mysql database
        /// </summary>
        /// <param name="tableObject"></param>
        /// <returns>the last inserted id</returns>
        /// <exception cref="Exception">
        /// Missing MySqlTable attribute
        /// No mysql fields found
        /// </exception>
        public static long Insert(IMysqlTable tableObject)
        {
            //SQL Statement vorlage
            //INSERT INTO table(column1, column2, column3) VALUES(value1,value2,value3)

            string sqlTemplate = "Insert Into {0}({1}) Values({2})";
            // Objects without a table attribute are rejected before any SQL is built.
            string tableName = tableObject.GetMySqlTableName();
            if (String.IsNullOrEmpty(tableName))
            {
                throw new Exception("Missing MySqlTable attribute");
            }

            List<MysqlColumnDescriptor> columns = tableObject.GetColumns();
            if (columns.Count == 0)
            {
                throw new Exception("No mysql fields found");
            }

            string fields = string.Empty,
                   parameters = string.Empty;
            MysqlParameterCollection queryParams = new MysqlParameterCollection();
            // Auto-increment columns are left out so the database assigns them; a type mapped to
            // users with an auto id, name and age gives "Insert Into users(name,age)
            // Values(@name,@age)", and the returned id is the new row's key.
            foreach (var column in columns.Where(col => !col.IsAutoIncrement))
            {
                queryParams.Add(column.ColumnName, column.Value);
                if (!string.IsNullOrEmpty(fields))
                {
                    fields += ",";
                    parameters += ",";
                }
                fields += column.ColumnName;
                parameters += "@" + column.ColumnName;
            }

            string query = String.Format(sqlTemplate, tableName, fields, parameters);
            return Insert(query, queryParams);
        }
        public static void Update(IMysqlTable tableObject)
        {
            //SQL Statement vorlage
            //Update users SET age = '19', PersNum = '1281' WHERE id=1; 
            //Update table SET column1 = value1, PersNum = value2 WHERE id = value3;

            string sqlTemplate = "Update {0} Set {1} Where {2}";
            string tableName = tableObject.GetMySqlTableName();
            if (String.IsNullOrEmpty(tableName))
            {
                throw new Exception("Missing MySqlTable attribute");
            }

            List<MysqlColumnDescriptor> columns = tableObject.GetColumns();
            if (columns.Count == 0)
            {
                throw new Exception("No mysql fields found");
            }

            MysqlParameterCollection queryParams = new MysqlParameterCollection();

            string updateString = string.Empty;
            // The SET list skips auto-increment columns and those marked to be ignored on update;
            // an auto id key, name, and an ignored created column yield "Update users Set name =
            // @name Where id = @p_id". If every column is skipped, the method throws before
            // touching the database.
            foreach (var column in columns.Where(col => !col.IsAutoIncrement))
            {
                if (!column.IgnoreOnUpdate)
                {
                    queryParams.Add(column.ColumnName, column.Value);
                    if (!string.IsNullOrEmpty(updateString))
                    {
                        updateString += ",";
                    }
                    updateString += column.ColumnName + " = @" + column.ColumnName;
                }
            }
            if (String.IsNullOrEmpty(updateString))
                throw new ArgumentNullException("Columns");

            // The WHERE list is built from all columns, so an auto-increment key still identifies
            // the row even though it is absent from SET.
            string whereParameters = CreateWhereParameterString(columns, ref queryParams);
            if (String.IsNullOrEmpty(whereParameters))
                throw new ArgumentNullException("WhereParameters");

            string query = String.Format(sqlTemplate, tableName, updateString, whereParameters);
            ExecuteQuery(query, queryParams);
        }
        public static void Delete(IMysqlTable tableObject)
        {
            //SQL Statement vorlage
            //Delete from table WHERE column1 = value1 And column2 = value2;

            string sqlTemplate = "Delete from {0} Where {1}";
            string tableName = tableObject.GetMySqlTableName();
            if (String.IsNullOrEmpty(tableName))
            {
                throw new Exception("Missing MySqlTable attribute");
            }

            List<MysqlColumnDescriptor> columns = tableObject.GetColumns();
            if (columns.Count == 0)
            {
                throw new Exception("No mysql fields found");
            }

            MysqlParameterCollection queryParams = new MysqlParameterCollection();
            // Only primary key values are used; an object without a key column throws instead of
            // issuing a delete without a WHERE clause.
            string whereParameters = CreateWhereParameterString(columns, ref queryParams);
            if (String.IsNullOrEmpty(whereParameters))
                throw new ArgumentNullException("WhereParameters");

            string query = String.Format(sqlTemplate, tableName, whereParameters);
            ExecuteQuery(query, queryParams);
        }
        /// <summary>
        /// Uses obj only for its key values and table name, then loads the first matching row into
        /// a new T created through its parameterless constructor. When nothing matches, the result
        /// is default(T), which is null for class types. The passed object itself is not modified.
        /// </summary>
        public static T Get<T>(T obj) where T : IMysqlTable
        {
            T result = default(T);
            string sqlTemplate = "Select * From {0} Where {1}";

            List<MysqlColumnDescriptor> columns = obj.GetColumns();
            if (columns.Count == 0)
            {
                throw new Exception("No mysql fields found");
            }

            MysqlParameterCollection queryParams = new MysqlParameterCollection();
            string whereParameters = CreateWhereParameterString(columns, ref queryParams);
            if (String.IsNullOrEmpty(whereParameters))
                throw new ArgumentNullException("WhereParameters");

            string query = String.Format(sqlTemplate, obj.GetMySqlTableName(), whereParameters);
            DataTable dataTable = Select(query, queryParams);
            // Only the first row is copied; any further matching rows are ignored.
            if (dataTable.Rows.Count > 0)
            {
                result = (T)Activator.CreateInstance(typeof(T));
                result.CreateObjectFromDataRow(dataTable.Rows[0]);
            }
            return result;
        } 
        #endregion
    }

    /// <summary>
    /// Collects named parameters for one command; the query methods copy each item into the
    /// command's own parameter list.
    /// </summary>
    public class MysqlParameterCollection
    {
        private List<MySqlParameter> parameters = new List<MySqlParameter>();

        /// <summary>
        /// Returns the live list, so callers adding to it change what the next query sends.
        /// </summary>
        public List<MySqlParameter> Parameters
        {
            get
            {
                return this.parameters;
            }
        }
        public void Add(string parameterName, object value)
        {
            this.parameters.Add(new MySqlParameter(parameterName, value));
        }

        public void Clear()
        {
            this.parameters.Clear();
        }
    }
}
