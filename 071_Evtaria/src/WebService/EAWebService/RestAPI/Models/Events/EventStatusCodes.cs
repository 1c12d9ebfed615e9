using System.Xml.Serialization;

namespace Evtaria.WebService.EAWebService.RestAPI.Models.Events
{
    /// <summary>Known values for Event Status Codes</summary>
    public enum EventStatusCodes
    {
        /// <summary>The event was accepted and queued for sending to Enterprise Alert®.</summary>
        Queued = 0,
        /// <summary>The event was successfully transmitted to Enterprise Alert®.</summary>
        Transmitted = 1,
        /// <summary>Sending the event to Enterprise Alert® has failed.</summary>
        Failed = 2,
        /// <summary>The event was processed by Enterprise Alert®, policies may have been applied and alerts may have been created.</summary>
        Processed = 3
    }
}
