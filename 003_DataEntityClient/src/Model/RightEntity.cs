/*
 * Maps rows of the SOL.RIGHT table to an object through attributes: RIGHT_ID as a string primary
 * key, plus the RIGHT_NAME and RIGHT_STATE columns. Each setter stores the value and then passes
 * its column name to the inherited AddDirty.
 */
using DataEntity.ORM;

namespace Sol.Model
{
	/// <summary>
	/// 权限表
	/// </summary>
	[Table("SOL.RIGHT")]
	public class RightEntity : BaseObject
	{
		private string _RIGHT_ID;
		private string _RIGHT_NAME;
		private int _RIGHT_STATE;

		/// <summary>
		/// RIGHT_ID
		/// </summary>
		[PrimaryKey("RIGHT_ID")]
		[Contains("SOL.ROLE_RIGHT","RIGHT_ID")]
		public string RIGHT_ID
		{
			get { return _RIGHT_ID;}
			// AddDirty is called even when the new value equals the old one, because no comparison
			// is made first.
			set { _RIGHT_ID = value; AddDirty("RIGHT_ID");  }
		}
		
		/// <summary>
		/// RIGHT_NAME
		/// </summary>
		[Property("RIGHT_NAME")]
		public string RIGHT_NAME
		{
			get { return _RIGHT_NAME;}
			set { _RIGHT_NAME = value; AddDirty("RIGHT_NAME");  }
		}
		
		/// <summary>
		/// RIGHT_STATE
		/// </summary>
		[Property("RIGHT_STATE")]
		public int RIGHT_STATE
		{
			get { return _RIGHT_STATE;}
			set { _RIGHT_STATE = value; AddDirty("RIGHT_STATE");  }
		}
		

		public RightEntity()
		{}
	}
}
