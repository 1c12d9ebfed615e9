/*
 * Campaign states numbered implicitly from 0 (None) to 9 (Error); reordering changes their values.
 */
namespace Evtaria.Common.Definitions.XSP
{
    public enum CampaignStatuses
    {
        None,
        Running,
        Scheduled,
        Suspended,
        Paused,
        Stopped,
        Finished,
        Expired,
        LicenseIssue,
        Error
    }
}
