/*
 * Runs SQL through one connection and one command object, both created in the constructor by a
 * driver chosen by name. Every public call reuses that command, so text, parameters and
 * transaction set by one call stay visible to the next until they are cleared. Each call opens the
 * connection if it is closed and closes it afterwards, except while a transaction from
 * BeginTranscation is pending; then it stays open until Commit or Rollback. Readers from
 * ExecuteReader keep the connection open and are handed back to CloseIDataReader. With showSql on,
 * each statement is written to the HTTP response and appended to error messages.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataEntity.Driver;

namespace DataEntity.DbService
{
    /// <summary>
    /// 数据库操作引擎
    /// </summary>
    class DbOperator
    {
        /// <summary>
        /// Supplies the provider objects and the parameter-name prefix, and is fixed for the life
        /// of the operator.
        /// </summary>
        private IDriver driver;
        private IDbConnection conn;
        /// <summary>
        /// Shared by every call: CommandText, Parameters and Transaction are overwritten or cleared
        /// per call, so two calls running at once on one instance would overwrite each other's
        /// state.
        /// </summary>
        private IDbCommand cmd;
        /// <summary>
        /// Non-null only between BeginTranscation and Commit or Rollback; CloseConn checks it to
        /// keep the connection open in between.
        /// </summary>
        private IDbTransaction tran;
        private IDbDataAdapter dataAdapter;

        string connString = null;
        /// <summary>
        /// Copied from the driver in the constructor, for example "@" for SqlClient, ":" for Oracle
        /// and empty for ODBC and OleDb. Setting it later does not change the prefix the driver
        /// puts on parameter names.
        /// </summary>
        private string _NamedPrefix;
        public string NamedPrefix
        {
            set
            {
                _NamedPrefix = value;
            }
            get
            {
                return _NamedPrefix;
            }
        }
        private bool _showSql;

        public DbOperator(String driverType, String connString, bool showSql)
        {
            // CreateDriver throws for an unrecognised driver type, so a bad name fails here before
            // any connection object exists.
            DriverFactory df = DriverFactory.GetInstance();
            driver = df.CreateDriver(driverType);
            this.connString = connString;

            _NamedPrefix = this.driver.NamedPrefix;
            this.conn = this.driver.CreateConnection(this.connString);
            this.cmd = this.driver.CreateCommand();
            // The command is bound to the connection once; later calls change only its text,
            // parameters and transaction.
            this.cmd.Connection = this.conn;
            this.dataAdapter = this.driver.CreateDataAdapter();

            _showSql = showSql;
        }

        /// <summary>
        /// 从 Select 语句获取一个 DataSet
        /// </summary>
        /// <param name="strSql">Select 语句</param>
        /// <returns>包含 Select 结果的 DataSet</returns>
        public DataSet Select(string strSql)
        {
            DataSet ds = new DataSet();
            try
            {
                this.OpenConn();

                this.cmd.CommandText = strSql;
                this.dataAdapter.SelectCommand = this.cmd;
                this.dataAdapter.Fill(ds);

                // The statement is echoed only after a successful fill; a failing statement is
                // reported through the exception message instead.
                if (_showSql)
                    DataEntity.Util.ServerUtil.Response.Write(strSql + "<br>");
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message;
                if (_showSql)
                    exMsg = exMsg + "<br>" + strSql + "<br>";
                // The provider exception is replaced by a plain Exception that carries its
                // message, plus the SQL when showSql is on.
                throw new Exception(exMsg);
            }
            finally
            {
                // Closes the connection unless a transaction is pending; see CloseConn.
                this.CloseConn();
            }

            return ds;
        }

        /// <summary>
        /// 从带参数的 Select 语句获取一个 DataSet
        /// </summary>
        /// <param name="strSql">Select 语句</param>
        /// <returns>包含 Select 结果的 DataSet</returns>
        public DataSet Select(string strSql, string[] paramName, object[] paramValue)
        {
            try
            {
                // Names and values pair by index, so paramValue must be at least as long as
                // paramName. A name repeated in the array updates the one existing parameter
                // instead of adding a second (see DriverBase.AddParameter).
                for (int i = 0; i < paramName.Length; i++)
                    this.driver.AddParameter(this.cmd, paramName[i], paramValue[i]);
                return this.Select(strSql);
            }
            finally
            {
                // Clearing in finally keeps these parameters off the next statement on the shared
                // command, even when the query throws.
                this.cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行 SQL 语句，如 Insert、Update 或 Delete
        /// </summary>
        /// <param name="strSql">SQL 语句</param>
        /// <returns>操作影响的记录数</returns>
        public int ExecNonQuery(string strSql)
        {
            int res = 0;
            try
            {
                this.OpenConn();

                this.cmd.CommandText = strSql;
                // Returns the affected-row count reported by the provider.
                res = this.cmd.ExecuteNonQuery();

                if (_showSql)
                    DataEntity.Util.ServerUtil.Response.Write(strSql + "<br>");
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message;
                if (_showSql)
                    exMsg = exMsg + "<br>" + strSql + "<br>";
                throw new Exception(exMsg);
            }
            finally
            {
                this.CloseConn();
            }

            return res;
        }

        /// <summary>
        /// 执行 SQL 语句，如 Insert、Update 或 Delete
        /// </summary>
        /// <param name="strSql">SQL 语句</param>
        /// <returns>操作影响的记录数</returns>
        public int ExecNonQuery(string strSql, string[] paramName, object[] paramValue)
        {
            int ret = 0;
            try
            {
                this.OpenConn();
                this.cmd.CommandText = strSql;
                for (int i = 0; i < paramName.Length; i++)
                {
                    this.driver.AddParameter(this.cmd, paramName[i], paramValue[i]);
                }
                ret = this.cmd.ExecuteNonQuery();

                if (_showSql)
                    DataEntity.Util.ServerUtil.Response.Write(strSql + "<br>");
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message;
                if (_showSql)
                    exMsg = exMsg + "<br>" + strSql + "<br>";
                throw new Exception(exMsg);
            }
            finally
            {
                // Parameters are cleared before closing, so the shared command starts empty next
                // time whether or not execution succeeded.
                this.cmd.Parameters.Clear();
                this.CloseConn();
            }

            return ret;
        }

        /// <summary>
        /// 执行读取标量数据的 SQL 语句，如 Select Count(*) 或 Select Sum(column)
        /// </summary>
        /// <param name="strSql">SQL 语句</param>
        /// <returns>第一行第一列的结果</returns>
        public object ExecuteScalar(string strSql)
        {
            object res = new object();
            try
            {
                this.OpenConn();

                this.cmd.CommandText = strSql;
                // ExecuteScalar returns null when the query yields no rows, so callers can get
                // null back.
                res = this.cmd.ExecuteScalar();

                if (_showSql)
                    DataEntity.Util.ServerUtil.Response.Write(strSql + "<br>");
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message;
                if (_showSql)
                    exMsg = exMsg + "<br>" + strSql + "<br>";
                throw new Exception(exMsg);
            }
            finally
            {
                this.CloseConn();
            }

            return res;
        }

        /// <summary>
        /// 执行 Select 语句，获取 IDataReader 对象
        /// </summary>
        /// <param name="strSql">SQL 语句</param>
        /// <returns>IDataReader 对象。读取 Select 语句输出的结果集</returns>
        public IDataReader ExecuteReader(string strSql)
        {
            IDataReader reader;
            try
            {
                this.OpenConn();

                this.cmd.CommandText = strSql;
                // Default behavior does not tie the connection to the reader, so the connection
                // stays open until the caller passes the reader to CloseIDataReader.
                reader = this.cmd.ExecuteReader(CommandBehavior.Default);

                if (_showSql)
                    DataEntity.Util.ServerUtil.Response.Write(strSql + "<br>");
            }
            catch (Exception ex)
            {
                // On failure there is no reader to close, so the connection is closed here; on
                // success it is left open for the reader.
                this.CloseConn();
                string exMsg = ex.Message;
                if (_showSql)
                    exMsg = exMsg + "<br>" + strSql + "<br>";
                throw new Exception(exMsg);
            }
            finally
            {
            }

            return reader;
        }

        /// <summary>
        /// 执行 Select 语句，获取 IDataReader 对象
        /// </summary>
        /// <param name="strSql">SQL 语句</param>
        /// <param name="behavior">操作行为设置</param>
        /// <returns>IDataReader 对象。读取 Select 语句输出的结果集</returns>
        public IDataReader ExecuteReader(string strSql, CommandBehavior behavior)
        {
            IDataReader reader;
            try
            {
                this.OpenConn();

                this.cmd.CommandText = strSql;
                // If behavior includes CommandBehavior.CloseConnection, closing the reader also
                // closes the connection; CloseIDataReader handles either case.
                reader = this.cmd.ExecuteReader(behavior);

                if (_showSql)
                    DataEntity.Util.ServerUtil.Response.Write(strSql + "<br>");
            }
            catch (Exception ex)
            {
                this.CloseConn();
                string exMsg = ex.Message;
                if (_showSql)
                    exMsg = exMsg + "<br>" + strSql + "<br>";
                throw new Exception(exMsg);
            }
            finally
            {
            }

            return reader;
        }

        /// <summary>
        /// 关闭一个 IdataReader 对象，同时关闭数据库连接
        /// </summary>
        /// <param name="reader">IdataReader 对象</param>
        public void CloseIDataReader(IDataReader reader)
        {
            // An already closed reader is skipped; CloseConn then closes the connection unless a
            // transaction is pending.
            if (!reader.IsClosed)
                reader.Close();
            this.CloseConn();
        }

        /// <summary>
        /// 开始数据库事务
        /// </summary>
        /// <returns>IDbTransaction 事务对象</returns>
        public IDbTransaction BeginTranscation()
        {
            // A second call while a transaction is pending returns the same transaction instead of
            // nesting one.
            if (this.tran == null)
            {
                this.OpenConn();
                this.tran = this.conn.BeginTransaction();
            }
            // Every later statement on the shared command runs in this transaction until Commit or
            // Rollback clears it.
            this.cmd.Transaction = this.tran;

            return this.tran;
        }

        /// <summary>
        /// 开始数据库事务
        /// </summary>
        /// <returns>IDbTransaction 事务对象</returns>
        public IDbTransaction BeginTranscation(IsolationLevel il)
        {
            // If a transaction is already pending, il is ignored and the existing transaction is
            // returned.
            if (this.tran == null)
            {
                this.OpenConn();
                this.tran = this.conn.BeginTransaction(il);
            }
            this.cmd.Transaction = this.tran;

            return this.tran;
        }

        /// <summary>
        /// 提交数据库事务
        /// </summary>
        public void Commit()
        {
            // With no pending transaction, this only closes the connection.
            if (this.tran != null)
            {
                this.tran.Commit();
                // tran must be cleared before CloseConn, or the connection would be kept open.
                this.tran = null;
                this.cmd.Transaction = null;
            }
            this.CloseConn();
        }

        /// <summary>
        /// 回滚数据库事务
        /// </summary>
        public void Rollback()
        {
            if (this.tran != null)
            {
                this.tran.Rollback();
                this.tran = null;
                this.cmd.Transaction = null;
            }
            this.CloseConn();
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        private void OpenConn()
        {
            // Only a Closed connection is opened, so calls inside a transaction reuse the
            // connection that is already open.
            if (this.conn.State == ConnectionState.Closed)
                this.conn.Open();
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        private void CloseConn()
        {
            // Skipped while tran is set, so every statement of a transaction runs on the same open
            // connection.
            if (this.conn.State != ConnectionState.Closed && this.tran == null)
                this.conn.Close();
        }
    }
}
