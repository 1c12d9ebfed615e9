namespace Evtaria.DataAccess.EA.Reports
{
	/// <summary>
	/// Options of an alert report subscription; None (0) is a plain subscription.
	/// </summary>
	public enum AlertReportSubscriberOptions
	{
		None = 0
	}
}
