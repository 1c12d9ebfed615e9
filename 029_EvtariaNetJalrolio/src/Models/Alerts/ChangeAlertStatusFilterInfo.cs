/*
 * Filter for changing the status of many alerts at once, by date window, categories, teams and a
 * StatusChangeScope. The nullable dates and the lists can be left unset.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class ChangeAlertStatusFilterInfo
	{
		[JsonProperty(PropertyName = "maxDate")]
		public DateTime? MaxDate { get; set; }

		[JsonProperty(PropertyName = "minDate")]
		public DateTime? MinDate { get; set; }

		[JsonProperty(PropertyName = "categoryIds")]
		public List<string> CategoryIds { get; set; }

		[JsonProperty(PropertyName = "scope")]
		public StatusChangeScope Scope { get; set; }

		[JsonProperty(PropertyName = "teamIds")]
		public List<string> TeamIds { get; set; }
	}
}
