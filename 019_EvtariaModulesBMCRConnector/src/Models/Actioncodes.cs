/*
 * Defines five internal action codes, implicitly numbered zero through four in declaration order.
 */
namespace Evtaria.Modules.BMCRConnector.Models
{
    internal enum Actioncodes
    {
        SETASSIGNEE,
        SETINPROGRESS,
        SETPENDING,
        SETRESOLVED,
        ADDCOMMENT
    }
}
