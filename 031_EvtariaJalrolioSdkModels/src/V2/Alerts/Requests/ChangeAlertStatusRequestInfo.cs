using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Requests
{
	/// <summary>
	/// Body for a status change such as acknowledge or close; uid is required, so sending a null
	/// UserId throws at serialization.
	/// </summary>
	[JsonObject]
	public class ChangeAlertStatusRequestInfo
	{
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>
		/// The description.
		/// </value>
		[JsonProperty("descr")]
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		/// <value>
		/// The user identifier.
		/// </value>
		[JsonProperty("uid", Required = Required.Always)]
		public string UserId { get; set; }
	}
}
