/*
 * Maps entity objects to SQL statements and runs them through a DbOperator. Each operation first
 * checks that the entity derives from BaseObject and reads its table and key columns from
 * attributes. It then collects the values of dirty properties, turning null and empty strings into
 * DBNull. SqlBuilder composes the statement, and the names and values go to DbOperator as
 * parameters. Driver type, connection string and SQL echo fall back to application settings when
 * not given, and a transaction begun here stays open across calls until Commit or Rollback.
 */
using System;
using DataEntity.DbService;
using DataEntity.Sql;
using DataEntity.AppSetting;
using System.Data;

namespace DataEntity.ORM
{
    /// <summary>
    /// Object和数据库的控制引擎
    /// </summary>
    public sealed class ObjectOperator
    {
        private DbOperator dbOpr = null;
        /// <summary>
        /// Copied from the driver: "@" or ":" give named placeholders, and an empty prefix makes
        /// Remove and Update write "?" instead.
        /// </summary>
        private string paramPrefix = "";
        private IDbTransaction tran;

        private bool _showSql;

        public ObjectOperator()
        {
            this.SetShowSql();
            this.Init(null, null);
        }

        public ObjectOperator(string connectionString)
        {
            this.SetShowSql();
            this.Init(null, connectionString);
        }

        public ObjectOperator(string driverType, string connectionString)
        {
            this.SetShowSql();
            this.Init(driverType, connectionString);
        }

        /// <summary>
        /// This is the only constructor that takes showSql directly without reading
        /// DataEntity.ShowSql.
        /// </summary>
        public ObjectOperator(string driverType, string connectionString, bool showSql)
        {
            this._showSql = showSql;
            this.Init(driverType, connectionString);
        }

        private void SetShowSql()
        {
            // Only the text "true", in any letter case, turns echo on; a missing key or any other
            // value turns it off.
            string _showSqlSetting = AppSettingManager.getAppSetting("DataEntity.ShowSql");
            if (_showSqlSetting != null && _showSqlSetting.ToLower() == "true")
                this._showSql = true;
            else
                this._showSql = false;
        }

        private void Init(string driverType, string connectionString)
        {
            // Only null arguments fall back to configuration; an empty string passed in is kept
            // and fails the checks below.
            if (driverType == null)
                driverType = AppSettingManager.getAppSetting("DataEntity.DriverClass");
            if (connectionString == null)
                connectionString = AppSettingManager.getAppSetting("DataEntity.ConnectionString");

            if (driverType == null || driverType == "")
                throw new Exception("DataEntity.DriverClass is not set");
            if (connectionString == null || connectionString == "")
                throw new Exception("DataEntity.ConnectionString is not set");
            // DbOperator resolves the driver name here, so an unknown name throws from this
            // constructor.
            this.dbOpr = new DbOperator(driverType, connectionString, this._showSql);
            this.paramPrefix = this.dbOpr.NamedPrefix;
        }

        public int ExecuteSql(string theSql)
        {
            // Sends the text unchanged, with no parameters bound.
            return this.dbOpr.ExecNonQuery(theSql);
        }

        /// <summary>
        /// 插入对象记录到数据库
        /// </summary>
        /// <param name="objEntity">欲插入到数据库的对象</param>
        public int Insert(Object objEntity)
        {
            int ret = 0;
            // Only BaseObject subclasses carry the dirty list that decides which columns are
            // written.
            BaseObject obj = objEntity as BaseObject;
            if (obj == null)
            {
                throw new Exception("The object does not inherit the BaseObject.");
            }

            Type objType = objEntity.GetType();
            //验证主键不能为空
            String[] pks = AttributeOperator.GetPrimaryKeys(objType);
            // This check compares key ColumnName values with dirty property names. It passes only
            // when each key's column name equals its property name and that property was set. A
            // type with no keys skips the check.
            for (int i = 0; i < pks.Length; i++)
            {
                if (!obj.DirtyPropNames.Contains(pks[i]))
                {
                    throw new Exception("The value of PrimaryKey property [" + objType.FullName + "." + pks[i] + "] is not set.");
                }
            }

            string[] dirtyPros = new String[obj.DirtyPropNames.Count];
            object[] dirtyValues = new object[obj.DirtyPropNames.Count];
            for (int i = 0; i < obj.DirtyPropNames.Count; i++)
            {
                string dirtyProp = obj.DirtyPropNames[i].ToString();
                object dirtyValue = AttributeOperator.GetPropValue(objEntity, dirtyProp);
                // Both null and "" become DBNull.Value, so the column is stored as NULL.
                if (dirtyValue == null)
                    dirtyValue = DBNull.Value;
                else
                {
                    string s = dirtyValue as string;
                    if (s != null && s == "")
                        dirtyValue = DBNull.Value;
                }
                dirtyPros[i] = dirtyProp;
                dirtyValues[i] = dirtyValue;
            }
            // If nothing was set, no statement runs and 0 is returned.
            if (dirtyPros.Length > 0)
            {
                string tableName = AttributeOperator.GetTableName(objEntity.GetType());
                // The same DirtyPropNames list orders both the SQL column list and the dirtyPros
                // array.
                String sql = SqlBuilder.BuildInsertSql(tableName, obj.DirtyPropNames, this.paramPrefix);
                ret = this.dbOpr.ExecNonQuery(sql, dirtyPros, dirtyValues);
            }

            return ret;
        }

        /// <summary>
        /// 以主键删除对象在数据库的记录
        /// </summary>
        /// <param name="objEntity">欲删除数据库记录的对象</param>
        /// <remarks></remarks>
        public int Remove(Object objEntity)
        {
            BaseObject obj = objEntity as BaseObject;
            if (obj == null)
            {
                throw new Exception("The object does not inherit the BaseObject.");
            }

            Type objType = objEntity.GetType();
            String[] pks = AttributeOperator.GetPrimaryKeys(objType);
            // With no key attributes there is nothing to match rows on, so the delete is refused.
            if (pks.Length <= 0)
            {
                throw new Exception("The object has not primary property.");
            }
            string filter = "";
            object[] pkValues = new object[pks.Length];
            for (int i = 0; i < pks.Length; i++)
            {
                if (!obj.DirtyPropNames.Contains(pks[i]))
                {
                    throw new Exception("The value of PrimaryKey property [" + objType.FullName + "." + pks[i] + "] is not set.");
                }

                // Key values are bound as strings. The key column name serves as the property name
                // to read, the column in the filter and the parameter name.
                pkValues[i] = Convert.ToString(AttributeOperator.GetPropValue(objEntity, pks[i]));
                // Keys Id and Code with prefix "@" give "Id = @Id AND Code = @Code AND "; with an
                // empty prefix they give "Id = ? AND Code = ? AND ".
                filter = filter + pks[i] + " = " + (this.paramPrefix != string.Empty ? this.paramPrefix + pks[i] : "?") + " AND ";
            }
            // Drops the trailing " AND " (five characters); pks is non-empty here, so filter is
            // always long enough.
            filter = filter.Substring(0, filter.Length - 5);
            string tableName = AttributeOperator.GetTableName(objType);
            string sql = SqlBuilder.BuildDeleteSql(tableName, filter);

            // pks and pkValues pair by index, in the same order as the placeholders in the filter.
            return this.dbOpr.ExecNonQuery(sql, pks, pkValues);
        }

        /// <summary>
        /// 以指定条件删除数据库的记录
        /// </summary>
        /// <param name="objType">欲删除数据库记录的对象类型</param>
        /// <param name="filter">删除条件</param>
        /// <remarks></remarks>
        public int Remove(Type objType, string filter)
        {
            string tableName = AttributeOperator.GetTableName(objType);
            // filter is inserted as given, so the caller supplies the whole condition text and no
            // parameters are bound.
            String sql = SqlBuilder.BuildDeleteSql(tableName, filter);

            return this.dbOpr.ExecNonQuery(sql);
        }

        /// <summary>
        /// Runs every Update in one transaction and returns the summed affected-row counts; any
        /// failure rolls all of them back.
        /// </summary>
        public int UpdateBatch(object[] objEntity)
        {
            try
            {
                int ret = 0;
                // While the transaction is pending, DbOperator keeps the connection open between
                // the Update calls.
                this.BeginTranscation();
                for (int i = 0; i < objEntity.Length; i++)
                    ret = ret + this.Update(objEntity[i]);
                this.Commit();

                return ret;
            }
            catch (Exception ex)
            {
                this.Rollback();
                // After rollback, a new Exception carrying only the original message is thrown.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 以主键更新数据库的记录
        /// </summary>
        /// <param name="objEntity">欲更新到数据库的对象, 更新的值脏值插件设置</param>
        public int Update(object objEntity)
        {
            int ret = 0;

            BaseObject obj = objEntity as BaseObject;
            if (obj == null)
            {
                throw new Exception("The object does not inherit the BaseObject.");
            }

            Type objType = objEntity.GetType();
            String[] pks = AttributeOperator.GetPrimaryKeys(objType);
            if (pks.Length <= 0)
            {
                throw new Exception("The object has not primary property.");
            }

            for (int i = 0; i < pks.Length; i++)
            {
                if (!obj.DirtyPropNames.Contains(pks[i]))
                {
                    throw new Exception("The value of PrimaryKey property [" + objType.FullName + "." + pks[i] + "] is not set.");
                }
            }

            // Sized for every dirty property plus one slot per key. Each key value is bound twice:
            // under its own name and again as "PK_" plus the name for the WHERE clause.
            String[] dirtyPros = new String[obj.DirtyPropNames.Count + pks.Length];
            object[] dirtyValues = new object[obj.DirtyPropNames.Count + pks.Length];
            // k starts after the dirty slots and advances as key copies are appended.
            int k = obj.DirtyPropNames.Count;
            string filter = "";
            for (int i = 0; i < obj.DirtyPropNames.Count; i++)
            {
                string dirtyProp = obj.DirtyPropNames[i].ToString();
                object dirtyValue = AttributeOperator.GetPropValue(objEntity, dirtyProp);
                if (dirtyValue == null)
                    dirtyValue = DBNull.Value;
                else
                {
                    string s = dirtyValue as string;
                    if (s != null && s == "")
                        dirtyValue = DBNull.Value;
                }
                dirtyPros[i] = dirtyProp;
                dirtyValues[i] = dirtyValue;

                // Example with dirty [Id, Name], key Id and prefix "@": slot 0 is Id, slot 1 is
                // Name, and slot 2 is "PK_Id" holding Id's value as a string; the filter becomes
                // "Id = @PK_Id".
                for (int j = 0; j < pks.Length; j++)
                {
                    if (pks[j] == dirtyProp)
                    {
                        filter = filter + pks[j] + " = " + (this.paramPrefix != string.Empty ? this.paramPrefix + "PK_" + pks[j] : "?") + " AND ";
                        dirtyPros[k] = "PK_" + pks[j];
                        // The key copy is bound as a string, like the key values in Remove.
                        dirtyValues[k++] = Convert.ToString(dirtyValue);
                    }
                }
            }

            // Every key was checked as dirty above, so at least one " AND " clause exists to trim.
            filter = filter.Substring(0, filter.Length - 5);
            // Always true here, since pks.Length is at least 1; the array holds the dirty values
            // first and the PK_ copies last.
            if (dirtyPros.Length > 0)
            {
                String tableName = AttributeOperator.GetTableName(objType);
                String sql = SqlBuilder.BuildUpdateSql(tableName, obj.DirtyPropNames, filter, this.paramPrefix);
                ret = this.dbOpr.ExecNonQuery(sql, dirtyPros, dirtyValues);
            }

            return ret;
        }

        /// <summary>
        /// 以指定条件更新数据
        /// </summary>
        /// <param name="objEntity">欲更新的数据库记录的对象, 更新的值由脏值插件设置</param>
        /// <param name="filter">更新条件</param>
        public int Update(object objEntity, string filter)
        {
            int ret = 0;
            BaseObject obj = objEntity as BaseObject;
            // No key check here: the caller's filter text chooses the rows, and only dirty
            // properties are bound.
            if (obj != null)
            {
                String[] dirtyPros = new String[obj.DirtyPropNames.Count];
                object[] dirtyValues = new object[obj.DirtyPropNames.Count];
                for (int i = 0; i < obj.DirtyPropNames.Count; i++)
                {
                    string dirtyProp = obj.DirtyPropNames[i].ToString();
                    object dirtyValue = AttributeOperator.GetPropValue(objEntity, dirtyProp);
                    if (dirtyValue == null)
                        dirtyValue = DBNull.Value;
                    else
                    {
                        string s = dirtyValue as string;
                        if (s != null && s == "")
                            dirtyValue = DBNull.Value;
                    }
                    dirtyPros[i] = dirtyProp;
                    dirtyValues[i] = dirtyValue;
                }
                // If nothing was set, no statement runs and 0 is returned.
                if (dirtyPros.Length > 0)
                {
                    String tableName = AttributeOperator.GetTableName(objEntity.GetType());
                    String sql = SqlBuilder.BuildUpdateSql(tableName, obj.DirtyPropNames, filter, this.paramPrefix);
                    ret = this.dbOpr.ExecNonQuery(sql, dirtyPros, dirtyValues);
                }

                return ret;
            }
            else
                throw new Exception("The object does not inherit the BaseObject.");
        }

        public IDbTransaction BeginTranscation()
        {
            // The transaction lives on the shared DbOperator, so every later call through this
            // operator joins it until Commit or Rollback.
            this.tran = this.dbOpr.BeginTranscation();
            return this.tran;
        }

        public IDbTransaction BeginTranscation(System.Data.IsolationLevel il)
        {
            this.tran = this.dbOpr.BeginTranscation(il);
            return this.tran;
        }

        public void Commit()
        {
            // Also closes the connection; with no pending transaction, it only closes the
            // connection.
            dbOpr.Commit();
        }

        public void Rollback()
        {
            dbOpr.Rollback();
        }
    }
}
