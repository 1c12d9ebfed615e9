using System;

namespace Evtaria.DataAccess.EA.Sites
{
	/// <summary>
	/// Flags: 0 means no option. DefaultSite is bit 1.
	/// </summary>
	[Flags()]
	public enum SiteOptions
	{
		None = 0,
		/// <summary>
		/// No longer used. There is a single built-in global site. (Name: Global Site, ID: 572)
		/// </summary>
		DefaultSite = 1
	}
}
