/*
 * Reads mapping metadata from entity types by reflection: the table name from TableAttribute, key
 * columns from PrimaryKeyAttribute, and property names and values. ObjectOperator uses these to
 * build SQL and bind its parameters.
 */
using System;
using System.Reflection;

namespace DataEntity.ORM
{
	/// <summary>
	/// Attribute的操作引擎
	/// </summary>
	class AttributeOperator
	{
		public AttributeOperator()
		{
		}
		
		/// <summary>
		/// 得到对象的一个属性值
		/// </summary>
		public static Object GetPropValue(Object objEntity, string propName) 
		{
		    // GetProperty returns null for an unknown name, so a name with no matching public
		    // property makes the next line throw NullReferenceException.
		    PropertyInfo pi = objEntity.GetType().GetProperty(propName);
			return pi.GetValue(objEntity, null);
		}
		
		/// <summary>
		/// 得到对象的DataTable属性
		/// </summary>
		/// <param name="objType">对象类型</param>
		/// <returns>对应数据库表名</returns>
		public static String GetTableName(Type objType) 
		{
		    TableAttribute[] ta = (TableAttribute[])objType.GetCustomAttributes(typeof(TableAttribute),true);
			// Attributes inherited from base classes also count; when there are several, ta[0] is
			// used.
			if (ta.Length<=0) 
				throw new System.ArgumentException("The DataTable attribute wasn't found in the object [objEntity parameter]");
			return ta[0].TableName;
		}

		/// <summary>
		/// 得到对象的所有主键属性
		/// </summary>
		public static String[] GetPrimaryKeys(Type objType) 
		{
			String primaryKeys="";
			// DeclaredOnly skips properties inherited from a base class, so keys declared there
			// are not found.
			PropertyInfo[] pros=objType.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
			for(int i=0; i<pros.Length; i++) 
			{
				PrimaryKeyAttribute[] pka=(PrimaryKeyAttribute[])pros[i].GetCustomAttributes(typeof(PrimaryKeyAttribute),true);
				for(int j=0; j<pka.Length; j++)
					primaryKeys+=pka[j].ColumnName+",";
			}
			primaryKeys=primaryKeys.Trim(',');
			if(primaryKeys!="")
				return primaryKeys.Split(',');
			else
				return new string[]{};

		}

		
		/// <summary>
		/// 得到对象的所有属性
		/// </summary>
		public static String[] GetColumns(Type objType) 
		{
			String columns="";
			PropertyInfo[] pros=objType.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
			for(int i=0; i<pros.Length; i++)
				columns+=pros[i].Name+",";

			columns=columns.Trim(',');
			// With no declared properties, this yields an array holding one empty string, not an
			// empty array.
			return columns.Split(',');
		}
	}
}
