/*
 * Runs the ORM layer against a live database named in the application settings, inserting,
 * reading, updating and removing RightEntity and RoleEntity rows through ObjectOperator and
 * ObjectQuery. The rows written here use RIGHT_ID values starting with T_ and ROLE_ID values from
 * 9000. The constructor and Dispose both delete that range, so rows left by a failed run are
 * cleared before the next test. Most assertions read the data back through the query object rather
 * than trusting the count returned by the write.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using DataEntity.AppSetting;
using DataEntity.DbService;
using DataEntity.ORM;
using Sol.Model;
using Xunit;

namespace DataEntity.Tests
{
	/// <summary>
	/// RIGHT_STATE 为可空类型的 SOL.RIGHT 实体
	/// </summary>
	[Table("SOL.RIGHT")]
	public class NullableRightEntity : BaseObject
	{
		[PrimaryKey("RIGHT_ID")]
		public string RIGHT_ID { get; set; }
		/// <summary>
		/// Same table and key as RightEntity but RIGHT_STATE is int?, so reading it checks that a
		/// nullable property is filled from a non-null column.
		/// </summary>
		public int? RIGHT_STATE { get; set; }
	}

	/// <summary>
	/// 库在 PostgreSQL 上经 OdbcDriver 的各项操作；每个测试只用并清理自己的 T_ 开头的行
	/// </summary>
	public class DataTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so these objects are shared only among the
		/// steps of one test.
		/// </summary>
		private ObjectOperator oop = new ObjectOperator();
		private ObjectQuery oq = new ObjectQuery();

		public DataTests()
		{
			// Cleaning before as well as after means rows from an interrupted earlier run cannot
			// break the unique-key inserts.
			Dispose();
		}

		public void Dispose()
		{
			// The backslash escapes the underscore, which LIKE otherwise treats as any single
			// character; without it, keys such as TXA would also be removed.
			oop.Remove(typeof(RightEntity), "RIGHT_ID LIKE 'T\\_%'");
			oop.Remove(typeof(RoleEntity), "ROLE_ID >= 9000");
		}

		private static RightEntity Right(string id, string name, int state)
		{
			RightEntity right = new RightEntity();
			right.RIGHT_ID = id;
			right.RIGHT_NAME = name;
			right.RIGHT_STATE = state;
			return right;
		}

		/// <summary>
		/// Retrieve returns null for a missing key, so this throws NullReferenceException when the
		/// row is absent.
		/// </summary>
		private string NameOf(string id)
		{
			return ((RightEntity)oq.Retrieve(typeof(RightEntity), id)).RIGHT_NAME;
		}

		[Fact]
		public void InsertThenSelectAndRetrieve()
		{
			Assert.Equal(1, oop.Insert(Right("T_A1", "one", 1)));
			oop.Insert(Right("T_A2", "two", 1));

			// Filter and order are raw SQL fragments; DESC puts T_A2 before T_A1.
			object[] rights = oq.Select(typeof(RightEntity), "RIGHT_ID LIKE 'T\\_A%'", "RIGHT_ID DESC");
			Assert.Equal(new string[] { "T_A2", "T_A1" }, Array.ConvertAll(rights, r => ((RightEntity)r).RIGHT_ID));
			Assert.Equal(2, oq.Select(typeof(RightEntity), "RIGHT_ID LIKE 'T\\_A%'").Length);
			// At least two, because the table may hold rows beyond this test's.
			Assert.True(oq.Select(typeof(RightEntity)).Length >= 2);

			RightEntity one = (RightEntity)oq.Retrieve(typeof(RightEntity), "T_A1");
			Assert.Equal("one", one.RIGHT_NAME);
			Assert.Equal(1, one.RIGHT_STATE);
			Assert.Null(oq.Retrieve(typeof(RightEntity), "T_NONE"));
			// Two key values for an entity with one key column must throw.
			Assert.Throws<Exception>(() => oq.Retrieve(typeof(RightEntity), "T_A1", "T_A2"));
		}

		[Fact]
		public void NullablePropertyIsRead()
		{
			oop.Insert(Right("T_N1", "n1", 7));
			Assert.Equal(7, ((NullableRightEntity)oq.Retrieve(typeof(NullableRightEntity), "T_N1")).RIGHT_STATE);
			Assert.Equal(7, ((NullableRightEntity)oq.Select(typeof(NullableRightEntity), "RIGHT_ID = 'T_N1'")[0]).RIGHT_STATE);
		}

		/// <summary>
		/// 在把反斜杠当作转义符的库上，以一个以反斜杠结尾的主键读取、修改、删除
		/// </summary>
		[Fact]
		public void KeyEndingInBackslashOnEscapingDatabase()
		{
			// The appended ConnSettings runs a SET on this connection that makes the database
			// treat a backslash in quoted literals as an escape. The key ending in a backslash
			// then checks that retrieve, update and remove still match the row on such a
			// connection.
			string conn = AppSettingManager.getAppSetting("DataEntity.ConnectionString") + ";ConnSettings=SET standard_conforming_strings TO off";
			ObjectOperator escapingOop = new ObjectOperator(conn);
			// Inserted, and later read back by NameOf, through the ordinary connection; only the
			// retrieve, update and remove on the next lines use the escaping one.
			oop.Insert(Right("T_K\\", "k", 1));

			Assert.Equal("k", ((RightEntity)new ObjectQuery(conn).Retrieve(typeof(RightEntity), "T_K\\")).RIGHT_NAME);
			Assert.Equal(1, escapingOop.Update(Right("T_K\\", "k2", 1)));
			Assert.Equal("k2", NameOf("T_K\\"));
			RightEntity key = new RightEntity();
			key.RIGHT_ID = "T_K\\";
			Assert.Equal(1, escapingOop.Remove(key));
		}

		[Fact]
		public void ParameterisedStatementWithoutParametersRuns()
		{
			DbOperator db = new DbOperator(AppSettingManager.getAppSetting("DataEntity.DriverClass"), AppSettingManager.getAppSetting("DataEntity.ConnectionString"), false);
			// Zero parameter names and values: the parameterised path must still run a statement
			// that has none.
			Assert.Equal(1, db.ExecNonQuery("INSERT INTO SOL.RIGHT (RIGHT_ID, RIGHT_NAME, RIGHT_STATE) VALUES ('T_P1', 'p', 1)", new string[0], new object[0]));
			Assert.Equal("p", NameOf("T_P1"));
		}

		[Fact]
		public void InsertWithoutPrimaryKeyIsRefused()
		{
			RightEntity right = new RightEntity();
			right.RIGHT_NAME = "no key";
			// The message names the unset key column.
			Exception ex = Assert.Throws<Exception>(() => oop.Insert(right));
			Assert.Contains("RIGHT_ID] is not set", ex.Message);
		}

		[Fact]
		public void UpdateByKeyAndByFilter()
		{
			oop.Insert(Right("T_U1", "old", 1));
			// Only RIGHT_ID and RIGHT_NAME are set. RIGHT_STATE still reading 1 afterwards shows
			// that unset properties are left out of the update rather than written as defaults.
			RightEntity right = new RightEntity();
			right.RIGHT_ID = "T_U1";
			right.RIGHT_NAME = "new";
			Assert.Equal(1, oop.Update(right));
			RightEntity read = (RightEntity)oq.Retrieve(typeof(RightEntity), "T_U1");
			Assert.Equal("new", read.RIGHT_NAME);
			Assert.Equal(1, read.RIGHT_STATE);

			RightEntity state = new RightEntity();
			// No key is set here: the filter alone picks the row, and only RIGHT_STATE is written.
			state.RIGHT_STATE = 2;
			Assert.Equal(1, oop.Update(state, "RIGHT_ID = 'T_U1'"));
			Assert.Equal(2, ((RightEntity)oq.Retrieve(typeof(RightEntity), "T_U1")).RIGHT_STATE);
		}

		[Fact]
		public void UpdateBatchAppliesAllOrRollsBack()
		{
			oop.Insert(Right("T_B1", "b1", 1));
			oop.Insert(Right("T_B2", "b2", 1));
			Assert.Equal(2, oop.UpdateBatch(new object[] { Right("T_B1", "b1 new", 1), Right("T_B2", "b2 new", 1) }));
			Assert.Equal("b1 new", NameOf("T_B1"));
			Assert.Equal("b2 new", NameOf("T_B2"));

			RightEntity noKey = new RightEntity();
			noKey.RIGHT_NAME = "no key";
			// The second object has no key, so the batch throws. T_B1 keeping its earlier name
			// shows the first update in the same batch was rolled back too.
			Assert.Throws<Exception>(() => oop.UpdateBatch(new object[] { Right("T_B1", "lost", 1), noKey }));
			Assert.Equal("b1 new", NameOf("T_B1"));
		}

		[Fact]
		public void RemoveByKeyAndByFilter()
		{
			oop.Insert(Right("T_R1", "r1", 1));
			oop.Insert(Right("T_R2", "r2", 1));
			oop.Insert(Right("T_R3", "r3", 5));

			RightEntity key = new RightEntity();
			key.RIGHT_ID = "T_R1";
			Assert.Equal(1, oop.Remove(key));
			Assert.Null(oq.Retrieve(typeof(RightEntity), "T_R1"));

			// Returns the affected row count: of the three rows, only T_R3 has state 5.
			Assert.Equal(1, oop.Remove(typeof(RightEntity), "RIGHT_ID LIKE 'T\\_R%' AND RIGHT_STATE = 5"));
			Assert.Null(oq.Retrieve(typeof(RightEntity), "T_R3"));
			Assert.NotNull(oq.Retrieve(typeof(RightEntity), "T_R2"));
		}

		[Fact]
		public void TransactionRollbackAndCommit()
		{
			// The read after Rollback must find nothing; the same insert after Commit must be
			// visible.
			oop.BeginTranscation();
			oop.Insert(Right("T_T1", "t1", 1));
			oop.Rollback();
			Assert.Null(oq.Retrieve(typeof(RightEntity), "T_T1"));

			oop.BeginTranscation();
			oop.Insert(Right("T_T1", "t1", 1));
			oop.Commit();
			Assert.Equal("t1", NameOf("T_T1"));
		}

		[Fact]
		public void RoleEntityInsertAndUpdate()
		{
			RoleEntity role = new RoleEntity();
			role.ROLE_ID = 9001;
			role.ROLE_NAME = "测试名";
			role.CAN_EDIT = 1;
			oop.Insert(role);

			RoleEntity update = new RoleEntity();
			update.ROLE_ID = 9001;
			update.ROLE_STATE = 15;
			// Only ROLE_STATE is set besides the key, so ROLE_NAME and CAN_EDIT must keep their
			// inserted values, and REMARK, never set, reads back as null.
			oop.Update(update);

			// The key is passed as an object, here an int for the numeric ROLE_ID.
			RoleEntity read = (RoleEntity)oq.Retrieve(typeof(RoleEntity), 9001);
			Assert.Equal("测试名", read.ROLE_NAME);
			Assert.Equal(15, read.ROLE_STATE);
			Assert.Equal(1, read.CAN_EDIT);
			Assert.Null(read.REMARK);
		}

		[Fact]
		public void SqlTableScalarAndReader()
		{
			Assert.Equal(1, oop.ExecuteSql("INSERT INTO SOL.RIGHT (RIGHT_ID, RIGHT_NAME, RIGHT_STATE) VALUES ('T_S1', 'sql', 3)"));
			oop.Insert(Right("T_S2", "s2", 3));

			DataTable table = oq.SelectToDataTable("SELECT RIGHT_NAME FROM SOL.RIGHT WHERE RIGHT_ID = 'T_S1'");
			Assert.Equal("sql", table.Rows[0]["RIGHT_NAME"]);
			table = oq.SelectToDataTable(typeof(RightEntity), "RIGHT_STATE = 3 AND RIGHT_ID LIKE 'T\\_S%'", "RIGHT_ID DESC");
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal("T_S2", table.Rows[0]["RIGHT_ID"]);

			// The type of COUNT's result depends on the driver, so it is converted to long before
			// comparing.
			Assert.Equal(2L, Convert.ToInt64(oq.ExecuteScalar("SELECT COUNT(*) FROM SOL.RIGHT WHERE RIGHT_STATE = 3 AND RIGHT_ID LIKE 'T\\_S%'")));

			IDataReader reader = oq.ExecuteReader("SELECT RIGHT_ID FROM SOL.RIGHT WHERE RIGHT_ID LIKE 'T\\_S%' ORDER BY RIGHT_ID", CommandBehavior.Default);
			string ids = "";
			while (reader.Read())
				ids += reader.GetString(0) + ",";
			// The reader is closed through the query object, and IsClosed confirms it.
			oq.CloseIDataReader(reader);
			Assert.True(reader.IsClosed);
			Assert.Equal("T_S1,T_S2,", ids);
		}

		[Fact]
		public void MissingSettingsAreRefused()
		{
			string driver = AppSettingManager.getAppSetting("DataEntity.DriverClass");
			string conn = AppSettingManager.getAppSetting("DataEntity.ConnectionString");
			// An empty driver class or connection string is refused with a message naming the
			// missing setting.
			Assert.Equal("DataEntity.DriverClass is not set", Assert.Throws<Exception>(() => new ObjectOperator("", conn)).Message);
			Assert.Equal("DataEntity.ConnectionString is not set", Assert.Throws<Exception>(() => new ObjectQuery(driver, "")).Message);
		}

		/// <summary>
		/// 建 HttpContext 会让 Mono 的 System.Web 接管本域的配置读取，所以在另一个应用程序域里做
		/// </summary>
		[Fact]
		public void ShowSqlWritesIntoResponse()
		{
			// The new domain copies this domain's setup, so it reads the same configuration.
			AppDomain domain = AppDomain.CreateDomain("ShowSql", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				domain.DoCallBack(QueryWithShowSql);
				// The written text crosses the domain boundary as a plain string through SetData
				// and GetData.
				Assert.Equal("SELECT COUNT(*) FROM SOL.RIGHT<br>", domain.GetData("output"));
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		private static void QueryWithShowSql()
		{
			// The third argument true makes the query write each SQL statement, followed by <br>,
			// into the current HTTP response.
			ObjectQuery query = new ObjectQuery(AppSettingManager.getAppSetting("DataEntity.DriverClass"), AppSettingManager.getAppSetting("DataEntity.ConnectionString"), true);
			StringWriter output = new StringWriter();
			// A hand-built HttpContext whose response writes to a StringWriter captures that
			// output.
			HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(output));
			query.ExecuteScalar("SELECT COUNT(*) FROM SOL.RIGHT");
			AppDomain.CurrentDomain.SetData("output", output.ToString());
		}
	}
}
