/*
 * Duty state of one user in one team: on-duty, manager-duty and overdue flags, plus a last change
 * time that is null when the JSON omits it.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	[JsonObject]
	public class UserDutyInfo
	{
		[JsonProperty(PropertyName = "lastChange")]
		public DateTime? LastStatusChange { get; set; }

		[JsonProperty(PropertyName = "onDuty")]
		public bool OnDuty { get; set; }

		[JsonProperty(PropertyName = "onManagerDuty")]
		public bool OnManagerDuty { get; set; }

		[JsonProperty(PropertyName = "overdue")]
		public bool Overdue { get; set; }

		[JsonProperty("teamId")]
		public string TeamId { get; set; }
		[JsonProperty("userId")]
		public string UserId { get; set; }
	}
}
