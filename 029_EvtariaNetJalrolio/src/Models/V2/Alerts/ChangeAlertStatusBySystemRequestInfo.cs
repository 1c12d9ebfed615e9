using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	/// <summary>
	/// Status change made by the system rather than by a user, so no user id is sent.
	/// </summary>
	[JsonObject]
	public class ChangeAlertStatusBySystemRequestInfo
	{
		[JsonProperty("descr")]
		public string Description { get; set; }

		[JsonProperty("updateEscalatedAlerts")]
		public bool UpdateEscalatedAlerts { get; set; }
	}
}
