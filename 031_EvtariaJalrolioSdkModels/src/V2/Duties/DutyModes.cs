/*
 * Duty modes; Manager sits apart at 100, above Primary at 1.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    public enum DutyModes
    {
        None                    = 0,
        Primary                 = 1,
        Manager                 = 100
    }
}
