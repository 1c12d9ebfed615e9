using System;

using Evtaria.Common.Definitions.EnterpriseAlert.Constants;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    /// <summary>
    /// Annotation on an alert. Its NotificationStatus is always TicketMessageStatus.Annotated,
    /// because the base constructor is called with that value.
    /// </summary>
    internal class AlertAnnotation : AlertResponse
    {
        public bool IsSystemAnnotation { get; set; }   

        /// <summary>
        /// systemAnnotation defaults to false, so callers that leave it out create a user
        /// annotation.
        /// </summary>
        public AlertAnnotation(int alertId, DateTime timestamp, string description, string sender, bool systemAnnotation = false) : base(alertId, timestamp, TicketMessageStatus.Annotated, description, sender)
        {
            IsSystemAnnotation = systemAnnotation;
        }
    }
}
