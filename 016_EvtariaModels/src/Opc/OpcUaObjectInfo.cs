/*
 * Describes one OPC UA object by id, type, name, key and node address, with an optional module
 * service guid and raw integer options. ToString prints "[id] name, Type: type, Node Id: id".
 */
using System;

namespace Evtaria.Models.Opc
{
    public class OpcUaObjectInfo
    {
        public int ID { get; set; }
        public String ObjectType { get; set; }
        public String ObjectName { get; set; }
        public String Namespace { get; set; }
        public int NodeIdType { get; set; }
        public String NodeId { get; set; }
        public Guid? ModuleServiceGuid { get; set; }
        public int Options { get; set; }
        public String ObjectKey { get; set; }

        public override string ToString()
        {
            return String.Format("[{0}] {1}, Type: {2}, Node Id: {3}", this.ID, this.ObjectName, this.ObjectType, this.NodeId);
        }
    }
}
