namespace DataEntity.ORM
{
	/// <summary>
	/// Summary description for UniqueIDType.
	/// </summary>
	public enum UniqueIDType
	{
		/// <summary>
		/// Underlying values follow declaration order, 0 then 1. Reordering the members changes
		/// them.
		/// </summary>
		AutoIdentitiy,
		OtherDefinition
	}
}
