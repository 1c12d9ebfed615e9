using Evtaria.Xml;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Evtaria.Common;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    /// <summary>
    /// Status of call results.
    /// </summary>
    public enum ServerCallResults
    {
        /// <summary>
        /// None is the default value and stays distinct from OK, so an unset result is not read as
        /// success.
        /// </summary>
        None,
        OK,
        ConnectionError,
        Timeout,
        BadNodeId,
        UnknownError,
        Forbidden,
    }

    /// <summary>
    /// The type of monitored item.
    /// </summary>
    public enum MonitoredItemType { None, DataUpdate, Event };

    /// <summary>
    /// The type of read value changed event.
    /// </summary>
    internal enum ReadValueType
    {
        /// <summary>
        /// Tells value changes apart from the first read and from new events.
        /// </summary>
        ValueChanged,
        InitialRead,
        NewEvent
    };
}
