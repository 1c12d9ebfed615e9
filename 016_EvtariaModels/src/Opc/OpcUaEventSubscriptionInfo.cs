/*
 * Describes an OPC UA event subscription on one node. It holds the node address (namespace, id
 * type, id), the event types and fields to take, alert and reset conditions, an external id, an
 * optional module service guid and raw options. It is a plain class with no serialization
 * attributes.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Evtaria.Models.Opc
{
    public class OpcUaEventSubscriptionInfo
    {
        public int ID { get; set; }
        public String ObjectName { get; set; }
        public String Namespace { get; set; }
        public int NodeIdType { get; set; }
        public String NodeId { get; set; }
        public List<String> EventTypes { get; set; }
        public List<String> EventFields { get; set; }

        public String ExternalId { get; set; }

        public String AlertCondition { get; set; }
        public String ResetCondition { get; set; }

        public Guid? ModuleServiceGuid
        {
            get;
            set;
        }

        public int Options { get; set; }

        public override string ToString()
        {
            return String.Format("[{0}] {1}, Node Id: {2}, Event Types: {3}", this.ID, this.ObjectName, this.NodeId, this.EventTypesToString());
        }

        /// <summary>
        /// Joins the types with ", ", so ["A", "B"] gives "A, B"; a null or empty list gives "*".
        /// </summary>
        public String EventTypesToString()
        {
            return this.EventTypes?.Any() == true ? String.Join(", ", this.EventTypes) : "*";
        }
    }
}
