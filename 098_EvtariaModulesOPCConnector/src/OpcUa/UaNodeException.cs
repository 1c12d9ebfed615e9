/*
 * Carries a list of monitored items together with a ServerCallResults value, so a catcher can see
 * which items a failure concerns and what kind of result it was. No message is set.
 */
using Opc.Ua;
using System.Collections.Generic;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    public class UaNodeException : System.Exception
    {
        public ServerCallResults ErrorType { get; private set; }

        public List<UaClientMonitoredItem> Nodes { get; private set; }

        public UaNodeException(List<UaClientMonitoredItem> nodes, ServerCallResults errorType)
        {
            Nodes = nodes;
            ErrorType = errorType;
        }
    }
}
