using Opc.Ae;
using Evtaria.Common;

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// The types of event.
    /// </summary>
    internal enum EventTypes
    {
        /// <summary>
        /// New, Update and Reset are the event kinds.
        /// </summary>
        New,
        Update,
        Reset,
    }

    /// <summary>
    /// The type of OPC connection.
    /// </summary>
    public enum OpcConnectionType
    {
        /// <summary>
        /// Classic OPC and OPC UA are the two connection kinds.
        /// </summary>
        ClassicOPC,
        OpcUA
    }
}
