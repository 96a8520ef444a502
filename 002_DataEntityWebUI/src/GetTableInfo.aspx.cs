/*
 * Lists the tables of an Oracle database through the OLE DB provider and shows the columns of a
 * table the user names. Page_Load binds all tables to GridList01 on every request, including
 * postbacks. The button reads txtTblName and binds that table's column schema to GridList02. Both
 * schema methods share one connection field, opening and closing it around each query.
 */
using System;

using System.Data;
using System.Data.OleDb;

namespace DataEntity.WebUI
{
	/// <summary>
	/// GetTableInfo 的摘要说明。
	/// </summary>
	public class GetTableInfo : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid GridList01;
		protected System.Web.UI.WebControls.DataGrid GridList02;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnCreate;
		protected System.Web.UI.WebControls.TextBox txtTblName;

		private static string strConn = "Provider=MSDAORA.1;User ID=YOUR_USER;Password=YOUR_PASSWORD;Data Source=myoradb";
		/// <summary>
		/// Each page instance creates its own connection. Opening an already open connection
		/// throws, so the two schema methods must run one after the other.
		/// </summary>
		private OleDbConnection conn = new OleDbConnection(strConn);

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			DataTable tbl=GetAllTables();
			this.GridList01.DataSource=tbl;
			this.GridList01.DataBind();
		}

		public DataTable GetAllTables()
		{
			conn.Open();

			DataTable tbl;
			try
			{
				object[] tableTypes = new object[4];
				// In the OLE DB Tables restrictions, index 3 is TABLE_TYPE. The null entries leave
				// catalog, schema and name unrestricted, so only objects of type "TABLE" from
				// every schema are returned.
				tableTypes[3] = "TABLE";
				tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, tableTypes);
			}
			finally
			{
				// The connection is closed even when the schema query throws.
				conn.Close();
			}
			return tbl;
		}

		public DataTable GetTableSchema(string tableName)
		{
			conn.Open();

			DataTable tbl;
			try
			{
				object[] cols = new object[4];
				// In the OLE DB Columns restrictions, index 2 is TABLE_NAME. One row is returned
				// per column of the matching table, and a name that matches nothing yields an
				// empty table.
				cols[2] = tableName;
				tbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, cols);
			}
			finally
			{
				conn.Close();
			}
			return tbl;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			// Trim removes only the surrounding spaces; the name is passed on unchanged otherwise.
			string tableName = txtTblName.Text.Trim();
			DataTable tbl=GetTableSchema(tableName);
			this.GridList02.DataSource=tbl;
			this.GridList02.DataBind();
		}
	}
}
