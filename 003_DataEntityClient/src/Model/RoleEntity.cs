/*
 * Maps rows of the SOL.ROLE table to an object, with ROLE_ID as an integer primary key and the
 * ROLE_NAME, ROLE_STATE, CAN_EDIT and REMARK columns. Its Contains attribute names the tables
 * SOL.ROLE_RIGHT and SOL.AUTH in one comma-separated string, and ROLE_ID twice in another. Every
 * setter stores the value, then hands the column name to the inherited AddDirty.
 */
using DataEntity.ORM;

namespace Sol.Model
{
	/// <summary>
	/// 角色表
	/// </summary>
	[Table("SOL.ROLE")]
	public class RoleEntity : BaseObject
	{
		private int _ROLE_ID;
		private string _ROLE_NAME;
		private int _ROLE_STATE;
		private int _CAN_EDIT;
		private string _REMARK;

		/// <summary>
		/// ROLE_ID
		/// </summary>
		[PrimaryKey("ROLE_ID")]
		[Contains("SOL.ROLE_RIGHT,SOL.AUTH","ROLE_ID,ROLE_ID")]
		public int ROLE_ID
		{
			get { return _ROLE_ID;}
			// The string given to AddDirty repeats the PrimaryKey column name, so renaming the
			// column means changing both places.
			set { _ROLE_ID = value; AddDirty("ROLE_ID");  }
		}
		
		/// <summary>
		/// ROLE_NAME
		/// </summary>
		[Property("ROLE_NAME")]
		public string ROLE_NAME
		{
			get { return _ROLE_NAME;}
			set { _ROLE_NAME = value; AddDirty("ROLE_NAME");  }
		}
		
		/// <summary>
		/// ROLE_STATE
		/// </summary>
		[Property("ROLE_STATE")]
		public int ROLE_STATE
		{
			get { return _ROLE_STATE;}
			set { _ROLE_STATE = value; AddDirty("ROLE_STATE");  }
		}
		
		/// <summary>
		/// CAN_EDIT
		/// </summary>
		[Property("CAN_EDIT")]
		public int CAN_EDIT
		{
			get { return _CAN_EDIT;}
			set { _CAN_EDIT = value; AddDirty("CAN_EDIT");  }
		}
		
		/// <summary>
		/// REMARK
		/// </summary>
		[Property("REMARK")]
		public string REMARK
		{
			get { return _REMARK;}
			set { _REMARK = value; AddDirty("REMARK");  }
		}
		

		public RoleEntity()
		{}
	}
}
