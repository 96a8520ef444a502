/*
 * Provides a demo page, derived from PageBase, that exercises the ORM's ObjectOperator and
 * ObjectQuery on RightEntity and RoleEntity. The insert, update and delete buttons act on the
 * fixed RIGHT_ID "XXX", and each one then rebinds the grid through BindGrid. BindGrid lists the
 * rights whose RIGHT_STATE is 1, ordered by RIGHT_ID, and appends query results to labMsg. Because
 * the page derives from PageBase, exceptions that are not caught reach PageBase's error page.
 */
using System;
using System.Data;
using DataEntity.ORM;

namespace DataEntity.WebUI
{
	/// <summary>
	/// _default 的摘要说明。
	/// </summary>
	public class _default : PageBase
	{
		protected System.Web.UI.WebControls.Button btnUpdate;
		protected System.Web.UI.WebControls.Button btnInsert;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnSelect;
		protected System.Web.UI.WebControls.Label labMsg;
		protected System.Web.UI.WebControls.DataGrid GridList;

		private void Page_Load(object sender, System.EventArgs e)
		{
		
			// 在此处放置用户代码以初始化页面
			if (!Page.IsPostBack)
			{
			}
		}
		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			this.BindGrid();
		}
		private void btnInsert_Click(object sender, System.EventArgs e)
		{
			ObjectOperator oop=new ObjectOperator();

			Sol.Model.RightEntity right=new Sol.Model.RightEntity();
			right.RIGHT_ID="XXX";
			right.RIGHT_NAME="XXX VALUE";
			right.RIGHT_STATE=1;
			// The insert is not wrapped in try, so a failure goes to the PageBase error handler
			// and the grid is not rebound.
			oop.Insert(right);

			this.BindGrid();
		}
		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			ObjectOperator oop=new ObjectOperator();

			//SOL.RIGHT
			Sol.Model.RightEntity right=new Sol.Model.RightEntity();
			right.RIGHT_ID="XXX";
			right.RIGHT_NAME="这是一个测试修改过的值";
			right.RIGHT_STATE=1;

			//SOL.ROLE
			Sol.Model.RoleEntity role=new Sol.Model.RoleEntity();
			role.ROLE_ID=3;
			role.ROLE_NAME="测试名";
			role.ROLE_STATE=15;
			role.CAN_EDIT=1;

			try
			{
				// The two updates are separate calls with no BeginTranscation. If either throws,
				// the message is shown through JSAlert, and the grid is still rebound afterwards.
				oop.Update(right);
				oop.Update(role);
			}
			catch(Exception ex)
			{
				JSAlert("更新失败。" + ex.Message);
			}

			this.BindGrid();
		}
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			ObjectOperator oop=new ObjectOperator();
			
			Sol.Model.RightEntity right=new Sol.Model.RightEntity();
			right.RIGHT_ID="XXX";

			// The delete runs inside a transaction. After a rollback the exception is rethrown, so
			// BindGrid is skipped and the PageBase error page is shown.
			oop.BeginTranscation();
			try
			{
				oop.Remove(right);
			
				oop.Commit();
			}
			catch
			{
				oop.Rollback();
				throw;
			}
			
			this.BindGrid();
		}
		private void BindGrid()
		{
			ObjectQuery oq=new ObjectQuery();
			// The filter and sort order are passed as SQL text fragments.
			object[] rights=oq.Select(typeof(Sol.Model.RightEntity),"RIGHT_STATE = 1","RIGHT_ID ASC");
			GridList.DataSource=rights;
			GridList.DataBind();

			string sql="SELECT * FROM SOL.RIGHT";
			
			object str= oq.ExecuteScalar(sql);
			// Label text is kept in view state across postbacks, so each click appends to the
			// previous output instead of replacing it.
			this.labMsg.Text+="xxx = "+str+"<br>";

			IDataReader reader=null;
			reader=oq.ExecuteReader(sql);
			while(reader.Read())
			{
				// GetString(0) requires the first column to hold a string, and the reader throws
				// otherwise.
				this.labMsg.Text+="reader.GetString(0) = "+reader.GetString(0)+"<br>";
			}
			oq.CloseIDataReader(reader);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			
			// InitializeComponent wires up the button handlers before base.OnInit, which is where
			// PageBase writes its head tags and hooks its Error handler.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
