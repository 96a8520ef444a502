using System;
using System.Data;
using System.Reflection;
using DataEntity.Sql;
using DataEntity.Driver;
using DataEntity.DbService;
using DataEntity.AppSetting;

namespace DataEntity.ORM
{
    /// <summary>
    /// Retrieve a bean from a DB row.
    /// </summary>
    public sealed class ObjectQuery
    {
        private bool _showSql;
        private DbOperator dbOpr = null;
        private string paramPrefix = "";

        /// <summary>
        /// Initializes a newly created instance of the ObjectQuery class 
        /// from the App.Config File by the configuration key
        /// </summary>
        public ObjectQuery()
        {
            // SetShowSql has to run before Init, because Init passes _showSql to the DbOperator.
            // If the two calls were swapped, the operator would always get false.
            SetShowSql();
            Init(null, null);
        }

        /// <summary>
        /// Initializes a newly created instance of the ObjectQuery class
        /// with a Sql Connection String; the driver type comes from the App.Config File.
        /// </summary>
        /// <param name="connectionString">
        /// A DB connection string
        /// </param>
        public ObjectQuery(string connectionString)
        {
            SetShowSql();
            Init(null, connectionString);
        }


        /// <summary>
        /// Initializes a newly created instance of the ObjectQuery class 
        /// with a Sql Connection String.
        /// </summary>
        /// <param name="driverType">
        /// The DB driver type.
        /// </param>
        /// <param name="connectionString">
        /// A DB connection string
        /// </param>
        public ObjectQuery(string driverType, string connectionString)
        {
            SetShowSql();
            Init(driverType, connectionString);
        }

        /// <summary>
        /// Initializes a newly created instance of the ObjectQuery class 
        /// with a Sql Connection String and Show Sql flag.
        /// </summary>
        /// <param name="driverType">
        /// The DB driver type.
        /// </param>
        /// <param name="connectionString">
        /// A DB connection string.
        /// </param>
        /// <param name="showSql">
        /// The flag of whether automatic prints Sql string into Console
        /// </param>
        public ObjectQuery(string driverType, string connectionString, bool showSql)
        {
            // An explicit flag replaces the config setting, so DataEntity.ShowSql is never read
            // here.
            _showSql = showSql;
            Init(driverType, connectionString);
        }

        /// <summary>
        /// if configured App.Config File then Set Value the  _showSql..
        /// else   Set Default Value false;
        /// </summary>
        private void SetShowSql()
        {
            string strShowSql = AppSettingManager.getAppSetting("DataEntity.ShowSql");
            // The match ignores case, so "True" and "TRUE" also turn SQL printing on. A missing
            // key or any other text turns it off.
            if (strShowSql != null && strShowSql.ToLower() == "true")
                _showSql = true;
            else
                _showSql = false;
        }

        /// <summary>
        /// Initialize the DbOperator
        /// </summary>
        /// <param name="driverType">
        /// The DB driver type
        /// </param>
        /// <param name="connectionString">
        /// The DB connection string
        /// </param>
        private void Init(string driverType, string connectionString)
        {
            // Only null falls back to App.Config. An empty string passed by the caller is kept and
            // then rejected below.
            if (driverType == null)
            {
                driverType = AppSettingManager.getAppSetting("DataEntity.DriverClass");
            }
            if (connectionString == null)
            {
                connectionString = AppSettingManager.getAppSetting("DataEntity.ConnectionString");
            }
            // These checks run after the fallback, so missing config and empty values both fail
            // here, before any DbOperator is built.
            if (driverType == null || driverType == "")
            {
                throw new Exception("DataEntity.DriverClass is not set");
            }
            if (connectionString == null || connectionString == "")
            {
                throw new Exception("DataEntity.ConnectionString is not set");
            }
			
            dbOpr = new DbOperator(driverType, connectionString, _showSql);
            // The prefix is cached for building filters. An empty prefix means positional "?"
            // placeholders are used instead of named ones.
            this.paramPrefix = dbOpr.NamedPrefix;
        }

        /// <summary>
        /// Retrieve the record value of a entity
        /// </summary>
        /// <param name="objType">
        /// The type of a instance entity.
        /// </param>
        /// <param name="primaryKeyValues">
        /// The primary key value of the instance entity.
        /// </param>
        /// <returns>
        /// The instance entity 
        /// </returns>
        public object Retrieve(Type objType, params object[] primaryKeyValues)
        {
            string[] keys = AttributeOperator.GetPrimaryKeys(objType);
			// Values must be given in the same count and order as the keys from GetPrimaryKeys,
			// because they are matched by index.
			if (primaryKeyValues.Length != keys.Length)
			{
				throw new Exception("primaryKeyValues length out of range");
			}
			string filter = "";
			for(int i = 0; i < keys.Length; i++)
			{
				// For keys Id and Code with prefix "@", this gives "Id = @Id AND Code = @Code AND
				// ". With an empty prefix it gives "Id = ? AND Code = ? AND ".
				filter += keys[i] + " = " + (this.paramPrefix != string.Empty ? this.paramPrefix + keys[i] : "?") + " AND ";
			}
			// This drops the trailing " AND ", which is 5 characters. A type with no primary keys
			// leaves the filter empty, and Substring then throws.
			filter = filter.Substring(0, filter.Length - 5);

            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildSelectSql(tableName, filter, null);
			
            // Key names are passed as parameter names, and every key value is passed as its string
            // form.
            DataTable table = dbOpr.Select(sql, keys, Array.ConvertAll<object, string>(primaryKeyValues, Convert.ToString)).Tables[0];
            // Only properties declared on objType itself are filled, not inherited ones. Each
            // property needs a column of the same name, or the row indexer throws.
            PropertyInfo[] entityProperties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if(table.Rows.Count > 0)
            {
				// Passing true allows a non-public parameterless constructor.
				object vo = Activator.CreateInstance(objType, true);
				for(int i = 0; i < entityProperties.Length; i++)
				{
					string columnName = entityProperties[i].Name;
					object value = null;
					// A DBNull column leaves value null. SetValue then stores null, or the default
					// for a non-nullable value type.
					if( table.Rows[0][columnName].GetType().Name != "DBNull" )
					{
						// Convert.ChangeType cannot target Nullable<T>, so the underlying type is
						// used. For example, a decimal 5 read into an int? property becomes int 5.
						value = Convert.ChangeType(table.Rows[0][columnName], Nullable.GetUnderlyingType(entityProperties[i].PropertyType) ?? entityProperties[i].PropertyType);
					}  
					entityProperties[i].SetValue(vo, value, null);
				}
				return vo;
			}
			else
			{
				// A missing row gives null rather than an exception.
				return null;
            }
        }

        /// <summary>
        /// Select set of DataEntity from DB.
        /// </summary>
        /// <param name="objType">
        /// The type of instance entity.
        /// </param>
        /// <param name="filter">
        /// The filter of the query string.
        /// </param>
        /// <param name="order">
        /// Sort fields.
        /// </param>
        /// <returns>
        /// Return the array of DataEntity objects
        /// </returns>
        public object[] Select(Type objType, string filter, string order)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            // Filter and order are appended as given after WHERE and ORDER BY, so they must be
            // valid SQL for the target database. Null leaves out that clause.
            string sql = SqlBuilder.BuildSelectSql(tableName, filter, order);
            // Only the first result table is mapped.
            DataTable table = dbOpr.Select(sql).Tables[0];
            PropertyInfo[] entityProperties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (table.Rows.Count > 0)
            {
                object[] vos;
                vos = new object[table.Rows.Count];
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // Each row gets its own new instance. Mapping follows the same rules as
                    // Retrieve.
                    vos[i] = Activator.CreateInstance(objType, true);
                    for (int j = 0; j < entityProperties.Length; j++)
                    {
                        string columnName = entityProperties[j].Name;
                        object value = null;
                        if (table.Rows[i][columnName].GetType().Name != "DBNull")
                        {
                            value = Convert.ChangeType(table.Rows[i][columnName], Nullable.GetUnderlyingType(entityProperties[j].PropertyType) ?? entityProperties[j].PropertyType);
                        }
                        entityProperties[j].SetValue(vos[i], value, null);
                    }
                }
                return vos;
            }
            else
            {
                // No rows gives an empty array, never null.
                return new object[0];
            }
        }

        /// <summary>
        /// Select set of DataEntity from DB.
        /// </summary>
        /// <param name="objType">
        /// The type of DataEntity.
        /// </param>
        /// <param name="filter">
        /// The filter of the query string.
        /// </param>
        /// <returns>
        /// Return the array of DataEntity objects
        /// </returns>
        public object[] Select(Type objType, string filter)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildSelectSql(tableName, filter, null);
            DataTable table = dbOpr.Select(sql).Tables[0];
            PropertyInfo[] entityProperties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (table.Rows.Count > 0)
            {
                object[] vos;
                vos = new object[table.Rows.Count];
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    vos[i] = Activator.CreateInstance(objType, true);
                    for (int j = 0; j < entityProperties.Length; j++)
                    {
                        string columnName = entityProperties[j].Name;
                        object value = null;
                        if (table.Rows[i][columnName].GetType().Name != "DBNull")
                        {
                            value = Convert.ChangeType(table.Rows[i][columnName], Nullable.GetUnderlyingType(entityProperties[j].PropertyType) ?? entityProperties[j].PropertyType);
                        }
                        entityProperties[j].SetValue(vos[i], value, null);
                    }
                }
                return vos;
            }
            else
            {
                return new object[0];
            }
        }

        /// <summary>
        /// Select set of DataEntity from DB.
        /// </summary>
        /// <param name="objType">
        /// The type of DataEntity.
        /// </param>
        /// <returns>
        /// Return the array of DataEntity objects
        /// </returns>
        public object[] Select(Type objType)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildSelectSql(tableName, null, null);
            DataTable table = dbOpr.Select(sql).Tables[0];
            PropertyInfo[] entityProperties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (table.Rows.Count > 0)
            {
                object[] vos;
                vos = new object[table.Rows.Count];
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    vos[i] = Activator.CreateInstance(objType, true);
                    for (int j = 0; j < entityProperties.Length; j++)
                    {
                        string columnName = entityProperties[j].Name;
                        object value = null;
                        if (table.Rows[i][columnName].GetType().Name != "DBNull")
                        {
                            value = Convert.ChangeType(table.Rows[i][columnName], Nullable.GetUnderlyingType(entityProperties[j].PropertyType) ?? entityProperties[j].PropertyType);
                        }
                        entityProperties[j].SetValue(vos[i], value, null);
                    }
                }
                return vos;
            }
            else
            {
                return new object[0];
            }
        }

        /// <summary>
        /// Select set of DataTable from DB.
        /// </summary>
        /// <param name="theSql">
        /// The SQL string to be executed.
        /// </param>
        public DataTable SelectToDataTable(string theSql)
        {
            // The SQL runs exactly as given, and only the first result table is returned.
            return dbOpr.Select(theSql).Tables[0];
        }

        /// <summary>
        /// Select set of DataEntity from DB.
        /// </summary>
        /// <param name="objType">
        /// The type of instance entity.
        /// </param>
        /// <param name="filter">
        /// The filter of the query string.
        /// </param>
        /// <param name="order">
        /// Sort fields.
        /// </param>
        /// <returns>
        /// Return the DataTable of the selected rows
        /// </returns>
        public DataTable SelectToDataTable(Type objType, string filter, string order)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildSelectSql(tableName, filter, order);
            return dbOpr.Select(sql).Tables[0];
        }

        /// <summary>
        /// Select set of DataEntity from DB.
        /// </summary>
        /// <param name="objType">
        /// The type of DataEntity.
        /// </param>
        /// <param name="filter">
        /// The filter of the query string.
        /// </param>
        /// <returns>
        /// Return the DataTable of the selected rows
        /// </returns>
        public DataTable SelectToDataTable(Type objType, string filter)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildSelectSql(tableName, filter, null);
            return dbOpr.Select(sql).Tables[0];
        }

        /// <summary>
        /// Select set of DataEntity from DB.
        /// </summary>
        /// <param name="objType">
        /// The type of DataEntity.
        /// </param>
        /// <returns>
        /// Return the DataTable of the selected rows
        /// </returns>
        public DataTable SelectToDataTable(Type objType)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildSelectSql(tableName, null, null);
            return dbOpr.Select(sql).Tables[0];
        }

        /// <summary>
        /// Executes the query, and returns the first column of the first row in the result
        /// set returned by the query. 
        /// </summary>
        /// <param name="theSql">
        /// The SQL string to be executed.
        /// </param>
        /// <returns>
        /// The first column of the first row in the result set
        /// </returns>
        public object ExecuteScalar(string theSql)
        {
            return dbOpr.ExecuteScalar(theSql);
        }

        /// <summary>
        /// Executes the query, and returns a reader over the result set.
        /// </summary>
        /// <param name="theSql">
        /// The SQL string to be executed.
        /// </param>
        /// <returns>
        /// The IDataReader over the result set
        /// </returns>
        public IDataReader ExecuteReader(string theSql)
        {
            // This method does not close the returned reader. The caller closes it, for example
            // through CloseIDataReader.
            return dbOpr.ExecuteReader(theSql);
        }

        /// <summary>
        /// Executes the query with the given command behavior, and returns a reader over the result set.
        /// </summary>
        /// <param name="theSql">
        /// The SQL string to be executed.
        /// </param>
        /// <returns>
        /// The IDataReader over the result set
        /// </returns>
        public IDataReader ExecuteReader(string theSql,CommandBehavior behavior)
        {
            return dbOpr.ExecuteReader(theSql, behavior);
        }

        /// <summary>
        /// Close the IDataReader object.
        /// </summary>
        /// <param name="reader">
        /// The IDataReader object.
        /// </param>
        public void CloseIDataReader(IDataReader reader)
        {
            dbOpr.CloseIDataReader(reader);
        }
    }
}
