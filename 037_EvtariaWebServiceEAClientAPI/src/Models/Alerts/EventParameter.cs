using System;
using System.Runtime.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models.Alerts
{
    /// <summary>
    /// One parameter of the event that raised an alert, its value as text (a date already in the
    /// time zone of the alert's recipient).
    /// </summary>
    [Serializable]
    [DataContract]
    public class EventParameter
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
