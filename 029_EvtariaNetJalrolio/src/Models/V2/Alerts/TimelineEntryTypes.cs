/*
 * Types of entry on an alert timeline, numbered 0 to 17 without gaps. Entries 8 to 16 concern
 * escalation, with 12 to 15 naming why an escalation failed; RemoteJobExecuted ends the list.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    public enum TimelineEntryTypes
    {
        None = 0,
        AlertOpened = 1,
        AlertAcknowledged = 2,
        Annotation = 3,
        AlertBreached = 4,
        AlertClosed = 5,
        AlertAcknowledgeUndo = 6,
        AlertCloseUndo = 7,
        AlertEscalationRequested = 8,
        AlertEscalatedToManager = 9,
        AlertEscalatedToTeam = 10,
        AlertEscalatedFromTeam = 11,
        EscalationFailedTeamNotValid = 12,
        EscalationFailedTeamPrivate = 13,
        EscalationFailedEventFiltered = 14,
        EscalationFailedEventSuppressed = 15,
        EscalationExpedited = 16,
        RemoteJobExecuted = 17,
    }
}
