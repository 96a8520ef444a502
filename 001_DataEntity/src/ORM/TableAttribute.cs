/*
 * Names the database table a class or struct maps to. AttributeOperator.GetTableName reads it and
 * throws ArgumentException when it is missing.
 */
using System;

namespace DataEntity.ORM
{
	/// <summary>
	/// 表的Attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Class|AttributeTargets.Struct)]
	public class TableAttribute : Attribute
	{
		private String tableName;

		public TableAttribute(string tableName) 
		{
			this.tableName = tableName;
		}
		
		public String TableName
		{
			get 
			{
				return this.tableName;
			}
			set 
			{
				this.tableName=value;
			}
		}
	}
}
