using System;

namespace Evtaria.WebService.EAWebService.RestAPI.Models.Alerts
{
    /// <summary>An annotation of an alert: a user's comment</summary>
    public class AlertResponse
    {
        /// <summary>The annotation's id</summary>
        public int Id { get; set; }

        /// <summary>When it was written</summary>
        public DateTime Timestamp { get; set; }

        /// <summary>Its text</summary>
        public string Message { get; set; }

        /// <summary>Who wrote it, if a user did</summary>
        public User User { get; set; }
    }
}
