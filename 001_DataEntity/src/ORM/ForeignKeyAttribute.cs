/*
 * Marks a property as a foreign-key column, taking the same column name and optional DbType as
 * PropertyAttribute.
 */
using System;
using System.Data;


namespace DataEntity.ORM
{
	/// <summary>
	/// 外键
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ForeignKeyAttribute : PropertyAttribute
	{
		public ForeignKeyAttribute(string columnName) : base(columnName)
		{
		}

		public ForeignKeyAttribute(string columnName, DbType dbType) : base(columnName, dbType)
		{
		}
	}
}
