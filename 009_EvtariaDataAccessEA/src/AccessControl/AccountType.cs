namespace Evtaria.DataAccess.EA.AccessControl
{
	/// <summary>
	/// Implicit values: Unknown is 0, so an unset field reads as Unknown.
	/// </summary>
	public enum AccountType
	{
		/// <summary>
		/// Not user or group but like external persons (Outbound API)
		/// </summary>
		Unknown, 
		Profile,
		Escalation,
		Group
	}
}
