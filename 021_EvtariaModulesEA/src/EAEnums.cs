/*
 * Enumerations for connector polling mode and the lifecycle states of asynchronous operations.
 */
using System;

namespace Evtaria.Modules.EA
{
    public enum ConnectorPollingMode
    {
        Normal,
        Lazy
    }

    public enum AsynchOperationStatus
    {
        Unknown = 0,
        Ready = 1,
        Running = 2,
        Finished = 3,
        Failed = 4,
    }
}
