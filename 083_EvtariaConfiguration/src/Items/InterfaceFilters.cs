using System;

namespace Evtaria.Configuration.Items
{
	/// <summary>
	/// Defines the different interfaces.
	/// </summary>
	[Flags]
	public enum InterfaceFilters
	{
		/// <summary>
		/// Any interface.
		/// </summary>
		None = 0,

		/// <summary>
		/// Northbound interface.
		/// </summary>
		Northbound = 1,

		/// <summary>
		/// Southbound interface.
		/// </summary>
		Southbound = 2,

		/// <summary>
		/// Routing interface.
		/// </summary>
		Routing = 4
	}
}
