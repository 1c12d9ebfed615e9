using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	/// <summary>
	/// An attachment sent with a raised alert.
	/// </summary>
	[JsonObject]
	public class AlertAttachmentDetails
	{
	}
}
