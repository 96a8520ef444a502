/*
 * Marks a property as a key column; ObjectOperator uses these to build WHERE clauses and to
 * require that key values are set.
 */
using System;
using System.Data;
namespace DataEntity.ORM
{
	/// <summary>
	/// 主键
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : PropertyAttribute
	{
		private UniqueIDType pkType;

		public PrimaryKeyAttribute(string columnName) : base(columnName)
		{
			// Both constructors default KeyType to UniqueIDType.AutoIdentitiy; it changes only
			// through the property.
			this.pkType = UniqueIDType.AutoIdentitiy;
		}

		public PrimaryKeyAttribute(string columnName, DbType dbType) : base(columnName, dbType)
		{
			this.pkType = UniqueIDType.AutoIdentitiy;
		}

		public UniqueIDType KeyType 
		{
			get 
			{
				return pkType;
			}
			set 
			{
				pkType = value;
			}
		}
	}
}
