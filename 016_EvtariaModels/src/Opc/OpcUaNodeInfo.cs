/*
 * Extends the subscription node's address and deadband settings with a database id, alert and
 * reset conditions, an event parameter and group, the object with its type and property, sync
 * options and node options. ToString identifies it by id, object, type and node id.
 */
using System;

namespace Evtaria.Models.Opc
{
    public class OpcUaNodeInfo: OpcUaSubscriptionNode
    {
        public int ID { get; set; }
        public String AlertCondition { get; set; }
        public String ResetCondition { get; set; }
        public String EventParameter { get; set; }
        public String EventGroup { get; set; }
        public String Object { get; set; }
        public String ObjectType { get; set; }
        public String ObjectProperty { get; set; }
        public OpcUaNodeSynchOptions SynchOptions { get; set; }

        public Guid? ModuleServiceGuid
        {
            get;
            set;
        }

        public OpcUaNodeOptions Options { get; set; }

        public override string ToString()
        {
            return String.Format("[{0}] {1}, Type: {2}, Node Id: {3}", this.ID, this.Object, this.ObjectType, this.NodeId);
        }
    }
}
