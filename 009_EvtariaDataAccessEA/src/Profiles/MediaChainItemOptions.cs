namespace Evtaria.DataAccess.EA.Profiles
{
	/// <summary>
	/// 0 means the item is not a nag channel.
	/// </summary>
	public enum MediaChainItemOptions
	{
		None = 0,
		/// <summary>
		/// Which channels are used for the initial notification, and if notification is required, reminder notifications. 
		/// </summary>
		IsNagChannel =1
	}
}
