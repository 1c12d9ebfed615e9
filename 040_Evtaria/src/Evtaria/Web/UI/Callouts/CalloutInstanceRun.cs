/*
 * Describes one callout run as a view-model tree: a run holds destinations, each destination holds
 * persons and channels, and each person holds its own channels. All three node types inherit
 * display fields from CalloutInstanceItem, including CSS class strings for type, notification
 * method and state. Users and channels set their type class in their constructors, but
 * destinations leave it to whoever builds them.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Callouts
{
    public class CalloutInstanceRun
    {
        public int Index { get; set; }
        public string Title { get; set; }
        public string StartTime { get; set; }
        public AlertStatus Status { get; set; }

        /// <summary>
        /// No constructor here creates this list, so code that builds a run must assign it before
        /// filling it.
        /// </summary>
        public List<CalloutInstanceDestination> Destinations { get; set; }

        public int? RetryIndex { get; set; }
        public int? UpdateIndex { get; set; }
    }

    public abstract class CalloutInstanceItem
    {
        public string Name { get; set; }
        public string TypeCssClass { get; set; }
        public string NotificationMethod { get; set; }
        public string NotificationMethodCssClass { get; set; }
        public string State { get; set; }
        public string StateCssClass { get; set; }
        public string Time { get; set; }
    }

    /// <summary>
    /// Channels can hang directly on the destination as well as under each person in Persons.
    /// </summary>
    public class CalloutInstanceDestination : CalloutInstanceItem
    {
        public List<CalloutInstanceUser> Persons { get; set; }
        public List<CalloutInstanceChannel> Channels { get; set; }

        public int MessageCountLeft { get; set; }
        public int MessageCount { get; set; }
    }

    public class CalloutInstanceUser : CalloutInstanceItem
    {
        public List<CalloutInstanceChannel> Channels { get; set; }

        public CalloutInstanceUser()
        {
            TypeCssClass = "person";
        }
    }

    public class CalloutInstanceChannel : CalloutInstanceItem
    {
        public string ErrorMessage { get; set; }

        public CalloutInstanceChannel()
        {
            TypeCssClass = "channel";
        }
    }
}
