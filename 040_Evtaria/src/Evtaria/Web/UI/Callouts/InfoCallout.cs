/*
 * Models an editable callout. InfoCallout holds string-keyed messages, and each message lists
 * per-destination workflows. The workflow members marked ScriptIgnore stay on the server side
 * because JavaScriptSerializer leaves them out of its JSON.
 */
using Evtaria.Models;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Evtaria.Web.UI.Callouts
{
    public class InfoCalloutMessage
    {
        public string Id { get; set; }

        public string Message { get; set; }

        public string NotificationChannelAddress { get; set; }

        public List<InfoCalloutWorkflow> Destinations { get; set; }
    }

    public class InfoCalloutWorkflow
    {
        public int? PolicyId { get; set; }

        public Entity Destination { get; set; }

        public bool IsDisabled { get; set; }
        public bool ResendToFailed { get; set; }

        public int? RelatedAlertId { get; set; }

        /// <summary>
        /// ScriptIgnore keeps Message, TextId and Channel out of JavaScriptSerializer output, so
        /// client script never receives them.
        /// </summary>
        [ScriptIgnore]
        public string Message { get; set; }

        [ScriptIgnore]
        public int? TextId { get; set; }

        [ScriptIgnore]
        public string Channel { get; set; }

    }

    public class InfoCallout
    {
        public int? Id { get; set; }
        public int? CalloutInstanceId { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Nothing in this class keeps MessagesIndex in step with these keys, so code that changes
        /// one must update the other itself.
        /// </summary>
        public Dictionary<string, InfoCalloutMessage> Messages { get; set; }
        public List<string> MessagesIndex { get; set; }
        public bool CanChangeDestination { get; set; }
        public bool CanChangeChannel { get; set; }

        public List<Evtaria.Web.UI.Media.NotificationChannel> AvailableChannels { get; set; }
    }
}
