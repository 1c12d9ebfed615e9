using System;

namespace Evtaria.DataAccess.EA.Callouts
{
	/// <summary>
	/// One row of the callout overview: the callout and the time of its last raise that the user
	/// may see.
	/// </summary>
	public class CalloutOverviewInfo
	{
		public int ID { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public DateTime? LastCallout { get; set; }
	}
}
