/*
 * Names the update actions the connector can apply to an incident.
 */
namespace Evtaria.Modules.BMCRConnector.Models
{
    internal enum Actioncodes
    {
        SETASSIGNEE,
        SETINPROGRESS,
        SETPENDING,
        SETRESOLVED,
        ADDCOMMENT,
        ADD_WORKINFO
    }
}
