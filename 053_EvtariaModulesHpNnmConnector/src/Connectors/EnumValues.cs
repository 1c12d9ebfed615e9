/*
 * Declares the connector's shared enums: service kinds, alert change kinds, and incident lifecycle
 * states in two forms, a combinable bit-flag set and a plain sequential enum.
 */
using System;

namespace Evtaria.Modules.HpNnmConnector.Connectors
{
    public enum ConnectorServiceType
    {
        Unknown,
        ConnectorServiceNnm9Windows,
        ConnectorServiceNnm9Unix,
    }

    public enum AlertChangeType
    {
        New = 0,
        Modified = 1,
        Closed = 2,
        Reopened = 3,
    };

    public enum AlertModifiedFields
    {
        LifecycleState,
        LastModified,
    };

    /// <summary>
    /// Values are powers of two so states can be OR-ed together, and None (zero) is the empty set.
    /// </summary>
    [Flags]
    public enum LifecycleStatesFlags
    {
        None = 0,
        Registered = 1,
        InProgress = 2,
        Completed = 4,
        Closed = 8,
    }

    public enum LifecycleStatesEnum
    {
        Registered,
        InProgress,
        Completed,
        Closed
    }
}
