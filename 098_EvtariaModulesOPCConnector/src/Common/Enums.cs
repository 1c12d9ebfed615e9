/*
 * Defines a flags enum of ticket states whose members are distinct powers of two, so states
 * combine into one value (Closed | Accepted = 18), and the node kinds that tag each OpcNode.
 */
using System;
using Evtaria.Common;

namespace Evtaria.Modules.OPCConnector.Common
{
    /// <summary>
    /// TicketStatus
    /// </summary>
    [Flags]
    public enum TicketStatus
    {
        None        = 0,
        Open        = 1,
        Closed      = 2,
        Failed      = 4,
        Error       = 8,
        Accepted    = 16,
        NotAccepted = 32,
        Unanswered  = 64
    };

    /// <summary>
    /// The types of node.
    /// </summary>
    public enum NodeTypes 
    {
        Server,
        Area,
        Source,
        Attribute,
        Condition,
        Tracking,
        Simple,
        Filter,
        Category,
        EventType,
        SubCondition,
        DaItem
    };
}
