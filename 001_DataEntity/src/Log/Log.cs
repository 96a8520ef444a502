namespace DataEntity.Log
{
	/// <summary>
	/// Log 的摘要说明。
	/// </summary>
	public class Log
	{
		/// <summary>
		/// Holds no state and no behaviour beyond this empty constructor.
		/// </summary>
		public Log()
		{
		}
	}
}
