/*
 * Maps a driver class name from configuration to a driver instance through one shared factory.
 * GetInstance creates that factory lazily with double-checked locking, and CreateDriver returns a
 * new driver on every call.
 */
using System;

namespace DataEntity.Driver
{
    /// <summary>
    /// 驱动工厂类
    /// </summary>
    sealed class DriverFactory
    {
        /// <summary>
        /// volatile ensures the unlocked outer null check sees a fully constructed instance written
        /// by another thread.
        /// </summary>
        private static volatile DriverFactory singleFactory=null;
        private static object syncObj=new object();

        private DriverFactory()
        {
        }

        /// <summary>
        /// 驱动工厂实例
        /// </summary>
        /// <returns>驱动工厂实例</returns>
        public static DriverFactory GetInstance()
        {
            if(singleFactory==null)
            {
                lock(syncObj)
                {
                    if(singleFactory==null)
                        singleFactory=new DriverFactory();
                }
            }
            return singleFactory;
        }

        /// <summary>
        /// 数据库驱动工厂
        /// </summary>
        /// <param name="driverType">驱动类</param>
        /// <returns>具体的数据库驱动</returns>
        public IDriver CreateDriver(String driverType)
        {
            // Lowercasing makes the match case-insensitive, so "DataEntity.Driver.SqlClientDriver"
            // matches the first case. A null name throws NullReferenceException here.
            driverType = driverType.ToLower();
            IDriver driver=null;
            switch (driverType) 
            {
                case "dataentity.driver.sqlclientdriver":
                    driver = new DataEntity.Driver.SqlClientDriver();
                    break;
                case "dataentity.driver.oracleclientdriver":
                    driver = new DataEntity.Driver.OracleClientDriver();
                    break;
                case "dataentity.driver.oledbdriver":
                    driver = new DataEntity.Driver.OleDbDriver();
                    break;
                case "dataentity.driver.odbcdriver":
                    driver = new DataEntity.Driver.OdbcDriver();
                    break;
                // Any other name, including an empty one, fails here.
                default:
                    throw new Exception("Can not parse DataEntity.DriverClass");
            }
            return driver;
        }
    }
}
