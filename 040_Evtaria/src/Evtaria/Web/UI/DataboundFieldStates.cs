/*
 * Databound field states: Complete is 0, Pending 1 and Active 2.
 */
namespace Evtaria.Web.UI
{
    public enum DataboundFieldStates
    {
        Complete = 0,
        Pending = 1,
        Active = 2,
    }
}
