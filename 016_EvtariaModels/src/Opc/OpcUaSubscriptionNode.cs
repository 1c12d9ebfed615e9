/*
 * Base for subscribed nodes, holding the node address plus deadband and event-generation settings;
 * it is marked [Serializable] but has no DataContract.
 */
using System;

namespace Evtaria.Models.Opc
{
    [Serializable()]
    public class OpcUaSubscriptionNode
    {
        public String Namespace { get; set; }
        public int NodeIdType { get; set; }
        public String NodeId { get; set; }
        public Double? Deadband { get; set; }
        public int DeadbandType { get; set; }
        public Boolean GenerateEvents { get; set; }
    }
}
