/*
 * Links a property to one or more child tables and their linking columns, each given as a
 * comma-separated list.
 */
using System;

namespace DataEntity.ORM
{
	/// <summary>
	/// 集合关系Attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ContainsAttribute : Attribute
	{
		private String[] tableNameCollection;
		private String[] columnNameCollection;

        public ContainsAttribute(string subTableName, string subColumnName)
        {
            // The two lists stay parallel by index: "A,B" and "a_id,b_id" give [A,B] and
            // [a_id,b_id]. Entries are not trimmed, and a null argument throws here.
            this.tableNameCollection = subTableName.Split(',');
            this.columnNameCollection = subColumnName.Split(',');
        }
		
		/// <summary>
		/// 属性的子表
		/// </summary>

		public String[] TableNameCollection
		{
			get 
			{
				return this.tableNameCollection;
			}
			set 
			{
				this.tableNameCollection=value;
			}
		}

		/// <summary>
		/// 属性在子表的代表列
		/// </summary>

		public String[] ColumnNameCollection
		{
			get 
			{
				return this.columnNameCollection;
			}
			set 
			{
				this.columnNameCollection=value;
			}
		}
	}
}
