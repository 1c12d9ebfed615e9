namespace Evtaria.DataAccess.EA
{
	/// <summary>
	/// Values are explicit and non-contiguous. Keep 16 as it is if new types are added.
	/// </summary>
	public enum ProfileTypes
	{
		None = 0,
		/// <summary>
		/// Normal user
		/// </summary>
		User = 1,
		/// <summary>
		/// special profile that is created for each tenant to enable private tenant subscription feeds
		/// </summary>
		SubscriptionUser = 16
	}
}
