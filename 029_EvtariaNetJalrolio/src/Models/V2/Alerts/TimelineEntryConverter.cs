/*
 * Picks the timeline entry subtype by checking which keys the JSON object has, in a fixed order.
 */
using Newtonsoft.Json;
using System;

using Newtonsoft.Json.Linq;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class TimelineEntryConverter : JsonCreationConverter<TimelineEntryBase>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The order matters because keys overlap. {annotationtype, teamId, userId} gives
		/// TimelineEntryAnnotation, {teamId, userId} gives TimelineEntryTeam, and {userId} alone
		/// gives TimelineEntryUser.
		/// </summary>
		protected override TimelineEntryBase Create(Type objectType, JObject jObject)
		{
			if (FieldExists("annotationtype", jObject))
			{
				return new TimelineEntryAnnotation();
			}
			else if(FieldExists("teamId", jObject))
			{
				return new TimelineEntryTeam();
			}
			else if(FieldExists("userId", jObject))
			{
				return new TimelineEntryUser();
			}
			else if(FieldExists("remoteJobId", jObject))
			{
				return new TimelineEntryRemoteAction();
			}
			else
			{
				// Status-change entries are never produced here.
				return new TimelineEntryBase();
			}
		}

	}
}
