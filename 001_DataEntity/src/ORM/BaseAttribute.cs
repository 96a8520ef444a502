/*
 * Holds the database column name a property maps to; PropertyAttribute and its key subclasses
 * build on it.
 */
using System;

namespace DataEntity.ORM
{
	/// <summary>
	/// Attribute的基本类
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class BaseAttribute : Attribute
	{
		private String columnName;

		public BaseAttribute(string columnName) 
		{
			this.columnName = columnName;
		}

		public String ColumnName
		{
			get 
			{
				return this.columnName;
			}
			set 
			{
				this.columnName = value;
			}
		}
	}
}
