/*
 * Declares the provider-neutral factory methods that each driver overrides. It also supplies the
 * shared logic that attaches named parameters to a command using the driver's prefix.
 */
using System;
using System.Data;

namespace DataEntity.Driver
{
    /// <summary>
    /// 数据库驱动基本类(所有数据库驱动类的父类)
    /// </summary>
    abstract class DriverBase : IDriver
    {
        public abstract IDbConnection CreateConnection();
        public abstract IDbConnection CreateConnection(string strConn);
        public abstract IDbCommand CreateCommand();
        public abstract IDbDataAdapter CreateDataAdapter();
        public abstract IDataReader CreateDataReader(IDbCommand myDbCommand);
        public abstract string NamedPrefix
        {
            get;
        }
        public virtual IDbDataParameter AddParameter(IDbCommand command, string paramName, object paramValue)
        {
            IDbDataParameter param;

            if (!command.Parameters.Contains(this.NamedPrefix + paramName))
            {
                param = command.CreateParameter();
                param.ParameterName = this.NamedPrefix + paramName;
                param.Value = paramValue;
                command.Parameters.Add(param);
            }
            else
            {
                param = (IDbDataParameter)command.Parameters[this.NamedPrefix + paramName];
                param.Value = paramValue;
            }

            return param;
        }
        /// <summary>
        /// Uses the same lookup as the overload above. dbType is applied only when the parameter is
        /// newly created; an existing parameter keeps its earlier DbType.
        /// </summary>
        public virtual IDbDataParameter AddParameter(IDbCommand command, string paramName, object paramValue, DbType dbType)
        {
            IDbDataParameter param;

            if (!command.Parameters.Contains(this.NamedPrefix + paramName))
            {
                param = command.CreateParameter();
                param.DbType = dbType;
                param.ParameterName = this.NamedPrefix + paramName;
                param.Value = paramValue;
                command.Parameters.Add(param);
            }
            else
            {
                param = (IDbDataParameter)command.Parameters[this.NamedPrefix + paramName];
                param.Value = paramValue;
            }

            return param;
        }
    }
}
