/*
 * Lifecycle states logged by ScriptInstance; Stopped is 0, the default value, and Error is -1.
 */
using System.Runtime.Serialization;

namespace Evtaria.Node.Models
{
    [DataContract]
    public enum ScriptRuntimeStatus
    {
        [EnumMember]
        Error = -1,
        [EnumMember]
        Stopped = 0,
        [EnumMember]
        Starting = 1,
        [EnumMember]
        OK = 2,
        [EnumMember]
        Stopping = 3
    }
}
