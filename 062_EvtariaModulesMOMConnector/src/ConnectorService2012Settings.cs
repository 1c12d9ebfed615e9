/*
 * Holds configuration for one connector as a mutable settings object, identified by the connector
 * id given at construction; every other value is set afterward through its property.
 */
using System;
namespace Evtaria.Modules.MOMConnector
{
    public class ConnectorService2012Settings
    {

        public Guid ConnectorId {get; set;}

		public string ServerName {get; set;}
		public string SubscriptionName {get; set;}
		public string SubscriptionDescription {get; set;}
		public string LanguageCodes { get; set; }
        public int MaxAlertsAtOnce { get; set; }
        public int MaxAnnotationLength { get; set; }
        public bool ChangeStatusOnAcknowleded { get; set; }
        public Guid StatusForAcknowleded { get; set; }
        public bool ChangeStatusOnResolved { get; set; }
        public Guid StatusForResolved { get; set; }

        /// <summary>
        /// Only the id is set here; strings stay null, numbers zero, flags false and the status ids
        /// at their default until a caller assigns them.
        /// </summary>
        public ConnectorService2012Settings(Guid connectorId)
        {
            this.ConnectorId = connectorId;
        }

    }
}
