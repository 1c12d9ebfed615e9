/*
 * Holds settings keyed by an object type and property name: deadband value and kind, event
 * generation, alert and reset conditions, event parameter and group, an ignore flag and node
 * options. Unlike OpcUaSubscriptionNode, both deadband members here are nullable.
 */
using System;

namespace Evtaria.Models.Opc
{
    public class OpcUaObjectDefaultPropertyInfo
    {
        public int ID { get; set; }
        public String ObjectType { get; set; }
        public String Property { get; set; }
        public Double? Deadband { get; set; }
        public int? DeadbandType { get; set; }
        public Boolean GenerateEvents { get; set; }
        public String AlertCondition { get; set; }
        public String ResetCondition { get; set; }
        public String EventParameter { get; set; }
        public String EventGroup { get; set; }
        public Boolean Ignore { get; set; }
        public OpcUaNodeOptions Options { get; set; }

        public override string ToString()
        {
            return String.Format("[{0}] {1}, Object Type: {2}", this.ID, this.Property, this.ObjectType);
        }
    }
}
