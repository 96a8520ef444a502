/*
 * Supplies OleDb connection, command and data adapter objects to DbOperator and reports no
 * parameter prefix. Because the prefix is empty, ObjectOperator emits "?" placeholders. OleDb
 * binds these by position, not by the names DriverBase assigns, so the order in which parameters
 * are added is what matters.
 */
using System.Data.Odbc;
using System.Data;

namespace DataEntity.Driver
{
    /// <summary>
    /// OleDb 数据库驱动类
    /// </summary>
    class OleDbDriver : DriverBase
    {

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>

        public OleDbDriver()
        {
        }

        #endregion

        #region 公有方法
		/// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <returns>数据库连接</returns>
        public override IDbConnection CreateConnection()
        {
            return new System.Data.OleDb.OleDbConnection();
        }

        /// <summary>
        /// 根据连接字符串获取数据库连接
        /// </summary>
        /// <param name="strConn">连接字符串</param>
        /// <returns>数据库连接</returns>
        public override IDbConnection CreateConnection(string strConn)
        {
            return new System.Data.OleDb.OleDbConnection(strConn);
        }

        /// <summary>
        /// 获取数据库命令
        /// </summary>
        /// <returns>数据库命令</returns>
        public override IDbCommand CreateCommand()
        {
            return new System.Data.OleDb.OleDbCommand();
        }

        /// <summary>
        /// 获取数据库适配器
        /// </summary>
        /// <returns>数据库适配器</returns>
        public override IDbDataAdapter CreateDataAdapter()
        {
            return new System.Data.OleDb.OleDbDataAdapter();
        }

        /// <summary>
        /// 获取数据读取器
        /// </summary>
        /// <returns>数据读取器</returns>
        public override IDataReader CreateDataReader(IDbCommand myDbCommand)
        {
            // Runs the command as given with default behavior. The caller opens the connection
            // first and closes it separately from the reader.
            return myDbCommand.ExecuteReader();
        }

        public override string NamedPrefix
        {
            get
            {
                // An empty prefix also means DriverBase names each parameter with the bare
                // property name.
                return string.Empty;
            }
        }
        #endregion

    }
}
