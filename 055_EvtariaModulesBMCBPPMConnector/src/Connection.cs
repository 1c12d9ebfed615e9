using System;
using System.Collections.Generic;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCBPPMConnector.Events;
using Evtaria.Xml;

namespace Evtaria.Modules.BMCBPPMConnector
{
    /// <summary>
    /// Base for a connector's link to the monitoring system. Subclasses must supply the health
    /// check and the event pull; every other operation defaults to a no-op result.
    /// </summary>
    public abstract class Connection
    {
        // Definitions

        /// <summary>
        /// Delegate for for the event EventsReceived.
        /// </summary>
        /// <param name="receivedEvents">Contains a list of events which are part of the latest event delivery.</param>
        public delegate void EventsReceivedEventHandler(IEnumerable<EaEvent> receivedEvents);


        // Events

        /// <summary>
        /// The event delivers incoming events to any event subscriber like the main EaConnector class.
        /// </summary>
        public event EventsReceivedEventHandler EventsReceived;





        public CTraceLogger Logger { get; set; }

        public ConnectionSettings Settings { get; }



        /// <summary>
        /// Each connection starts with its own default logger, which callers may replace through
        /// Logger.
        /// </summary>
        public Connection(ConnectionSettings settings)
        {
            Settings = settings;
            Logger = CTraceLogger.CreateNewDefaultLogger();
        }

        public abstract bool IsConnectionHealthy();

        /// <summary>
        /// The default reports success without opening anything.
        /// </summary>
        public virtual bool Connect()
        {
            return true;
        }

        public virtual bool Disconnect()
        {
            return true;
        }

        public abstract GetEventsResult GetEvents(int nMaxRecords, DateTime lastIncidentPull);

        /// <summary>
        /// The default returns the given date unchanged, so a caller's modify watermark stays put
        /// unless a subclass overrides this.
        /// </summary>
        public virtual DateTime GetModifiedEvents(int nMaxRecords, DateTime lastModifyDate)
        {
            return lastModifyDate;
        }

        public virtual CXMLMessage UpdateAlert(CXMLMessage kernelMessage)
        {
            return new CXMLMessage();
        }

        public virtual string CreateIncident(EventEntity newIncident, string loginId)
        {
            return "";
        }

        public virtual string[] GetSupportGroupsAsStrings()
        {
            return new string[] { };
        }






        /// <summary>
        /// A null delivery is dropped silently, but an empty list is still passed on to
        /// subscribers.
        /// </summary>
        protected void OnEventsReceived(IEnumerable<EaEvent> receivedEvents)
        {
            if (receivedEvents == null) return;

            // Fire the event to anyone who subscribed to it.
            EventsReceived?.Invoke(receivedEvents);
        }
    }
}
