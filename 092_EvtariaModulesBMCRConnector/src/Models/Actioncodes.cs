/*
 * Defines internal numeric codes for assignee, progress, pending, resolved and comment actions.
 */
using Evtaria.Modules.BMCRConnector.Properties;

namespace Evtaria.Modules.BMCRConnector.Models
{
    /// <summary>
    /// Values are set explicitly, so reordering members keeps each number.
    /// </summary>
    enum Actioncodes
    {
        SETASSIGNEE = 0,
        SETINPROGRESS = 1,
        SETPENDING = 2,
        SETRESOLVED = 3,
        ADDCOMMENT = 4,
    }
}
