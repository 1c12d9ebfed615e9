using System;
using System.Collections.Generic;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    /// <summary>
    /// Exception that identifies one or more <see cref="UaClientMonitoredItem"/>s.
    /// The identified node is also known by a specific exception identifier
    /// </summary>
    public class ExceptionNode : System.Exception
    {
        /// <summary>
        /// Type of the Exception
        /// </summary>
        public ServerCallResults ErrorType { get; private set; }

        /// <summary>
        /// Nodes that are related to the exception
        /// </summary>
        public List<UaClientMonitoredItem> Nodes { get; private set; }

        /// <summary>
        /// Creates a new instance of <see cref="ExceptionNode"/>
        /// </summary>
        public ExceptionNode(List<UaClientMonitoredItem> nodes, ServerCallResults errorType)
        {
            // The list is stored by reference, not copied, so later changes by the caller show
            // through Nodes; a null list is accepted and kept as null.
            Nodes = nodes;
            // No message is passed to the base exception, so ErrorType is the only record of what
            // failed.
            ErrorType = errorType;
        }
    }
}
