namespace Evtaria.DataAccess.EA
{
	/// <summary>
	/// Not marked Flags, but 0 means no option is set.
	/// </summary>
	public enum TimeZonesOptions
	{
		None = 0,
		/// <summary>
		/// if set then display time for this time zone, others have their time converted to this timezone
		/// </summary>
		DisplayTimeZone = 1
	}
}
