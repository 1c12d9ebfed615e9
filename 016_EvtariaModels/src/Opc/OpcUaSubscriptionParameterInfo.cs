using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Opc
{
    /// <summary>
    /// Only the four members declared here are DataMembers; the serializable base adds the node's
    /// address and filter as its fields.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class OpcUaSubscriptionParameterInfo : OpcUaSubscriptionNode
    {
        [DataMember()]
        public int EventParameterID { get; set; }
        [DataMember()]
        public String EventParameterName { get; set; }
        [DataMember()]
        public String DisplayName { get; set; }
        [DataMember()]
        public Guid UniqueConnectionID { get; set; }
    }
}
