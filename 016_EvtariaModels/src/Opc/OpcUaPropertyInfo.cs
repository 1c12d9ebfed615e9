/*
 * Names one OPC UA property and its node address; ToString concatenates name and node id, and null
 * parts print as empty text.
 */
using System;

namespace Evtaria.Models.Opc
{
    public class OpcUaPropertyInfo
    {
        public String Name { get; set; }
        public String Namespace { get; set; }
        public int NodeIdType { get; set; }
        public String NodeId { get; set; }

        public override string ToString()
        {
            return this.Name + ", Node Id: " + this.NodeId;
        }
    }
}
