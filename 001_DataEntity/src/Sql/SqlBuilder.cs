using System;
using System.Text;
using System.Collections;

using DataEntity.ORM;


namespace DataEntity.Sql
{
    /// <summary>
    /// Summary description for SqlBuilder.
    /// </summary>
    internal class SqlBuilder
    {
		#region Insert Sql

        /// <summary>
        /// Build a insert SQL acording to the field name in the argument.
        /// </summary>
        /// <param name="tableName">
        /// the table which will be insert.
        /// </param>
        /// <param name="fieldName">
        /// the field name.
        /// </param>
        /// <param name="paramPrefix">
        /// the parameter prefix, if the value is empty, then not generate the complete parameter preifx.
        /// </param>
        /// <returns>
        /// the insert sql.
        /// </returns>
        public static string BuildInsertSql(string tableName, ArrayList fieldName, string paramPrefix)
        {
            // For table T, fields A and B, and prefix "@", the result is "INSERT INTO T (A,B)
            // VALUES (@A,@B)". With an empty prefix it is "VALUES (?,?)".
            StringBuilder sb = new StringBuilder("INSERT INTO " + tableName + " (");
            try
            {
                for (int i = 0; i < fieldName.Count; i++)
                    sb.Append(fieldName[i] + ",");
                // This removes the trailing comma. It assumes fieldName holds at least one name;
                // an empty list makes it remove the opening parenthesis instead.
                sb.Remove(sb.Length - 1, 1);
                sb.Append(") VALUES (");
                for (int i = 0; i < fieldName.Count; i++)
                    if (paramPrefix != string.Empty)
                        sb.Append(paramPrefix + fieldName[i] + ",");
                    else
                        sb.Append("?,");
                sb.Remove(sb.Length - 1, 1);
                sb.Append(")");
            }
            catch (Exception e)
            {
                 // Any failure, including a null fieldName, is rethrown as a plain Exception that
                 // carries only the message.
                 throw new Exception(e.Message);
            }
            return sb.ToString();
        }
        #endregion

        #region Update Sql
        /// <summary>
        /// Build a update SQL acording to the field name in the argument.
        /// </summary>
        /// <param name="tableName">
        /// the table which will be update.
        /// </param>
        /// <param name="fieldName">
        /// the field name.
        /// </param>
        /// <param name="filter">
        /// the filter string.
        /// </param>
        /// <param name="paramPrefix">
        /// the parameter prefix. 
        /// </param>
        /// <returns>
        /// the update sql.
        /// </returns>
        public static string BuildUpdateSql(string tableName, ArrayList fieldName, string filter, string paramPrefix)
        {
            // For fields A and B with prefix "@", the result is "UPDATE T SET A = @A,B = @B".
            StringBuilder sb = new StringBuilder("UPDATE " + tableName + " SET ");
            try
            {
                for (int i = 0; i < fieldName.Count; i++)
                    if (paramPrefix != string.Empty)
                        sb.Append(fieldName[i] + " = " + paramPrefix + fieldName[i] + ",");
                    else
                        sb.Append(fieldName[i] + " = ?,");
                sb.Remove(sb.Length - 1, 1);
                // A null filter adds no WHERE clause, so the statement updates every row.
                if (filter != null) sb.Append(" WHERE " + filter);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return sb.ToString();
        }
        #endregion

        #region Delete SQL
        /// <summary>
        /// Build a delete SQL for the table with the filter in the argument.
        /// </summary>
        /// <param name="tableName">the table name.</param>
        /// <param name="filter">the filter string.</param>
        /// <returns>the delete sql.</returns>
        public static string BuildDeleteSql(string tableName, string filter)
        {
            StringBuilder sb = new StringBuilder("DELETE FROM " + tableName);

            // A null filter adds no WHERE clause, so the statement deletes every row.
            if (filter != null)
                sb.Append(" WHERE " + filter);

            return sb.ToString();
        }
        #endregion

        #region Select SQL

        /// <summary>
        /// Generate  Select SQL.
        /// </summary>
        /// <param name="tableName">
        /// the to be select table name .
        /// </param>
        /// <param name="filter">
        /// The filter of the filter select sql .
        /// </param>
        /// <param name="order">
        /// The sort fields
        /// </param>
        /// <returns>
        /// return the generated select sql
        /// </returns>
        public static string BuildSelectSql(string tableName, string filter, string order)
        {
            StringBuilder selectSql = new StringBuilder("SELECT * FROM ");
            selectSql.Append(tableName);
            // For example, "SELECT * FROM T WHERE f ORDER BY o". Null filter or order leaves out
            // that clause, and both are appended as given.
            if (filter != null)
                selectSql.Append(" WHERE " + filter);
            if (order != null)
                selectSql.Append(" ORDER BY " + order);
            return selectSql.ToString();
        }
        #endregion
    }
}
