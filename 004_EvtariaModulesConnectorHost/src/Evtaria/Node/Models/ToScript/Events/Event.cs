using System.Collections.Generic;
using Evtaria.Modules.Messages;
using Newtonsoft.Json;

namespace Evtaria.Node.Models.ToScript.Events
{
    /// <summary>
    /// An event of the core as a script's onSubscriptionEvent receives it. The id is the script
    /// instance that the event is handed to.
    /// </summary>
    [JsonObject]
    public class Event : EntityBase
    {
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "alertId")]
        public int? AlertId { get; set; }

        [JsonProperty(PropertyName = "externalId")]
        public string ExternalId { get; set; }

        [JsonProperty(PropertyName = "parameters")]
        public Dictionary<string, string> Parameters { get; set; }

        public Event(string id) : base(id)
        {
        }
    }

    public static class EventFactory
    {
        /// <summary>
        /// Takes the event's type, name, alert and parameters from its XML message. A parameter
        /// that occurs twice keeps its last value.
        /// </summary>
        public static Event CreateEvent(EventMessage eventMessage, string strInstanceId)
        {
            var evt = new Event(strInstanceId)
            {
                Type = eventMessage.EventType,
                Name = eventMessage.EventName,
                AlertId = eventMessage.AlertId,
                ExternalId = eventMessage.ExternalId,
                Parameters = new Dictionary<string, string>()
            };

            foreach (var parameter in eventMessage.GetParameters())
                evt.Parameters[parameter.Name] = parameter.Value;

            return evt;
        }
    }
}
