using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace DataEntity.Driver
{
    #region IDriver
    /// <summary>
    /// Associate with .Net IDbConnection, IDbCommand, IDataReader and IDataAdapter to supply
    /// different .Net Provider.
    /// </summary>
    internal interface IDriver
    {
        /// <summary>
        /// Returns a new instance of the provider's class that implements the provider's version of IDbConnection 
        /// </summary>
        /// <returns>
        /// A new instance of the provider's class that implements .Net IDbConnection.
        /// </returns>
        IDbConnection CreateConnection();

        /// <summary>
        /// Returns a new instance of the provider's class that implements the provider's version of IDbConnection 
        /// </summary>
        IDbConnection CreateConnection(string strConn);

        /// <summary>
        /// Returns a new instance of the provider's class that implements IDbCommand.
        /// </summary>
        /// <returns>
        /// A new instance of the provider's class that implements .Net IDbCommand.
        /// </returns>
        IDbCommand CreateCommand();

        /// <summary>
        /// Returns a new instance of the provider's class that implements IDbDataAdapter.
        /// </summary>
        /// <returns>
        /// A new instance of the provider's class that implements .Net IDbDataAdapter.
        /// </returns>
        IDbDataAdapter CreateDataAdapter();

        /// <summary>
        /// Return a new instance of the provider's class that implements IDataReader.
        /// </summary>
        /// <returns>
        /// A new instance of the provider's class that implements .Net IDataReader.
        /// </returns>
        IDataReader CreateDataReader(IDbCommand myDbCommand);
        
        /// <summary>
        /// Return the Parameter Prefix name.
        /// </summary>
        string NamedPrefix { get;}

        /// <summary>
        /// Generates a new parameter
        /// </summary>
        /// <param name="command">IDbCommand</param>
        /// <param name="paramName">parameter name</param>
        /// <param name="paramValue">parameter value</param>
        /// <returns>null if paramName or paramValue is null</returns>
        IDbDataParameter AddParameter(IDbCommand command, string paramName, object paramValue);

        /// <summary>
        /// Generates a new parameter
        /// </summary>
        /// <param name="command">IDbCommand</param>
        /// <param name="paramName">parameter name</param>
        /// <param name="paramValue">parameter value</param>
        /// <param name="dbType">parameter data type</param>
        /// <returns>null if paramName or paramValue is null</returns>
        IDbDataParameter AddParameter(IDbCommand command, string paramName, object paramValue, DbType dbType);
    }
    #endregion
   
}
