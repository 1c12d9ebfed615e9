/*
 * Lifecycle states as bit flags, combinable bitwise; None means no flag is set.
 */
using System;

namespace Evtaria.Modules.BMCBPPMConnector.Resources
{
    [Flags()]
    public enum LifecycleStatesFlags
    {
        None = 0,

        Closed = 1,

        Acknowledged = 2,
        Assigned = 4,
        Blackout = 8,
     
    }
}
