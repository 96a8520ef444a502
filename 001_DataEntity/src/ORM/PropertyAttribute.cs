/*
 * Maps a property to a column with an optional DbType and size, and is the base of the key and
 * foreign-key attributes.
 */
using System;
using System.Data;

namespace DataEntity.ORM
{
	/// <summary>
	/// 属性
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyAttribute : BaseAttribute
	{
		private DbType dbType;
		private int size;

		public PropertyAttribute(string columnName) : base(columnName)
		{
			// Without an explicit type the column is DbType.String; Size starts at 0 in both
			// constructors.
			dbType = DbType.String;
			size = 0;
		}

		public PropertyAttribute(string columnName,DbType dbType) : base(columnName)
		{
			this.dbType = dbType;
			this.size = 0;
		}

		public DbType Type
		{
			get { return dbType; }
			set { dbType = value; }
		}

		public int Size
		{
			get { return size; }
			set { this.size = value; }
		}
	}
}
