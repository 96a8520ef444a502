/*
 * Checks the parts that run without a database: the entity-class code generator, the driver
 * factory and the SQL string builder. Each test feeds a fixed input and compares the produced text
 * or driver type against exact expected strings, so any change in spacing, casing or ordering of
 * generated output fails them. The generator test also writes a file into a fresh temporary
 * directory and deletes it afterwards. The assembly attribute turns off parallel runs for all test
 * classes in the assembly, so the database and site tests, which work on the same table, never
 * overlap.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using DataEntity.Driver;
using DataEntity.Sql;
using DataEntity.WebUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataEntity.Tests
{
	/// <summary>
	/// 不需要数据库的部分：实体类生成、驱动工厂、SQL 生成
	/// </summary>
	public class BuilderTests
	{
		/// <summary>
		/// Builds the smallest schema the generator reads. The table-level extended properties give
		/// the class name and the summary text. The column-level Key property marks RIGHT_ID as the
		/// primary key, which is why the generated Retrieve method takes only RIGHT_ID.
		/// </summary>
		private static DataTable RightTable()
		{
			DataTable table = new DataTable();
			table.ExtendedProperties["ClassName"] = "RightEntity";
			table.ExtendedProperties["Comments"] = "权限表";
			table.Columns.Add("RIGHT_ID", typeof(string)).ExtendedProperties["Key"] = true;
			table.Columns.Add("RIGHT_STATE", typeof(int));
			return table;
		}

		[Fact]
		public void EntityClassBuilderWritesEntityAndActionClass()
		{
			// The third argument lists the namespaces to import; with only System given, the
			// output is checked for that one using line.
			string code = EntityClassBuilder.GetCodeTextForEntityClass(RightTable(), "Sol.Model", new string[] { "System" });

			Assert.Contains("namespace Sol.Model", code);
			Assert.Contains("using System;", code);
			Assert.Contains("<summary>权限表</summary>", code);
			Assert.Contains("public class RightEntity : EntityObject", code);
			Assert.Contains("public const string @__RIGHT_ID = \"RIGHT_ID\";", code);
			Assert.Contains("private int m_RIGHT_STATE;", code);
			Assert.Contains("public string RIGHT_ID", code);
			Assert.Contains("public abstract class RightEntityAction", code);
			Assert.Contains("<summary>保存实体</summary>", code);
			Assert.Contains("public static RightEntity RetrieveARightEntity(string RIGHT_ID)", code);
			Assert.Contains("obj.RIGHT_ID=RIGHT_ID;", code);
			// RIGHT_STATE is not a key column, so the generated Retrieve body must not assign it.
			Assert.DoesNotContain("obj.RIGHT_STATE=", code);

			// A GUID-named directory keeps this run's file apart from any other. The trailing
			// separator is needed because the expected path below is built by plain concatenation
			// of directory and file name.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(dir);
			string file = EntityClassBuilder.CreateEntityClassFile(RightTable(), "Sol.Model", new string[] { "System" }, dir);
			Assert.Equal(dir + "RightEntity.cs", file);
			Assert.Contains("public abstract class RightEntityAction", File.ReadAllText(file));
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The lower-case and upper-case rows show that class names are matched without regard to
		/// case. OleDb and Odbc have an empty named prefix, which the SQL builder turns into
		/// question-mark placeholders.
		/// </summary>
		[Theory]
		[InlineData("DataEntity.Driver.SqlClientDriver", typeof(SqlClientDriver), "@")]
		[InlineData("dataentity.driver.oracleclientdriver", typeof(OracleClientDriver), ":")]
		[InlineData("DATAENTITY.DRIVER.OLEDBDRIVER", typeof(OleDbDriver), "")]
		[InlineData("DataEntity.Driver.OdbcDriver", typeof(OdbcDriver), "")]
		public void DriverFactoryChoosesDriverByClassName(string driverClass, Type driverType, string prefix)
		{
			IDriver driver = DriverFactory.GetInstance().CreateDriver(driverClass);
			Assert.IsType(driverType, driver);
			Assert.Equal(prefix, driver.NamedPrefix);
		}

		[Fact]
		public void DriverFactoryRefusesUnknownClass()
		{
			// Assert.Throws matches the exact type, so an unknown driver must throw a plain
			// Exception, not a subclass.
			Exception ex = Assert.Throws<Exception>(() => DriverFactory.GetInstance().CreateDriver("DataEntity.Driver.MySqlDriver"));
			Assert.Equal("Can not parse DataEntity.DriverClass", ex.Message);
		}

		[Fact]
		public void SqlBuilderInsertAndUpdateUsePrefixOrQuestionMark()
		{
			ArrayList fields = new ArrayList(new string[] { "RIGHT_ID", "RIGHT_NAME" });
			// With a prefix, each field becomes a named parameter; with an empty prefix, each
			// becomes a positional question mark.
			Assert.Equal("INSERT INTO SOL.RIGHT (RIGHT_ID,RIGHT_NAME) VALUES (@RIGHT_ID,@RIGHT_NAME)", SqlBuilder.BuildInsertSql("SOL.RIGHT", fields, "@"));
			Assert.Equal("INSERT INTO SOL.RIGHT (RIGHT_ID,RIGHT_NAME) VALUES (?,?)", SqlBuilder.BuildInsertSql("SOL.RIGHT", fields, ""));
			Assert.Equal("UPDATE SOL.RIGHT SET RIGHT_ID = :RIGHT_ID,RIGHT_NAME = :RIGHT_NAME WHERE RIGHT_ID = 'A'", SqlBuilder.BuildUpdateSql("SOL.RIGHT", fields, "RIGHT_ID = 'A'", ":"));
			// A null filter leaves out the WHERE clause entirely.
			Assert.Equal("UPDATE SOL.RIGHT SET RIGHT_ID = ?,RIGHT_NAME = ?", SqlBuilder.BuildUpdateSql("SOL.RIGHT", fields, null, ""));
		}

		[Fact]
		public void SqlBuilderDeleteAndSelectWithAndWithoutFilter()
		{
			Assert.Equal("DELETE FROM SOL.RIGHT WHERE RIGHT_ID = 'A'", SqlBuilder.BuildDeleteSql("SOL.RIGHT", "RIGHT_ID = 'A'"));
			Assert.Equal("DELETE FROM SOL.RIGHT", SqlBuilder.BuildDeleteSql("SOL.RIGHT", null));
			// Filter and order text are copied verbatim after WHERE and ORDER BY; null for either
			// drops that clause.
			Assert.Equal("SELECT * FROM SOL.RIGHT WHERE RIGHT_STATE = 1 ORDER BY RIGHT_ID ASC", SqlBuilder.BuildSelectSql("SOL.RIGHT", "RIGHT_STATE = 1", "RIGHT_ID ASC"));
			Assert.Equal("SELECT * FROM SOL.RIGHT", SqlBuilder.BuildSelectSql("SOL.RIGHT", null, null));
		}
	}
}
