namespace Evtaria.DataAccess.EA.Teams
{
	/// <summary>
	/// The PROFACTIVE value of an active profile.
	/// </summary>
	public enum UserActive
	{
		Active = 1
	}
}
