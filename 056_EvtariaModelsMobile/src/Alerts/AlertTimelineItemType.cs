/*
 * Kinds of timeline entries, numbered explicitly from 0 to 21.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AlertTimelineItemType
    {
        Undefined = 0,
        Created = 1,
        Notified = 2,
        Escalated = 3,        
        /// <summary>
        /// Declined, Acknowledged, Closed, Annotation and ClosedBySystem are the only kinds
        /// FromAlertTimelineItem accepts.
        /// </summary>
        Declined = 4,        
        Acknowledged = 5,        
        Closed = 6,        
        Forwarded = 7,        
        Annotation = 8,        
        RemoteAction = 9, 
        Conference = 10,
        LogCMDB = 11,
        OptOut = 12,
        Reassign = 13,
        MarkRelevant = 14,
        ClosedBySystem = 15,
        Canceled = 16,
        EscalatedAlertDestination = 17,
        SetAsRead = 18,
        NotifiedOnWorkflow1 = 19,
        NotifiedOnWorkflow2 = 20,
        NotifiedOnWorkflow3 = 21
    }
}
