using System;

namespace Evtaria.DataAccess.EA.Profiles
{
	/// <summary>
	/// Flags: 0 means no option is set.
	/// </summary>
	[Flags()]
	public enum ProfileOptions
	{
		None = 0,
		/// <summary>
		/// Flags that this user is locked out and no longer allowed to login until flag is removed by admin.
		/// </summary>
		FloodProtectionEnabled = 1
	}
}
