/*
 * Numeric codes for impact, urgency, priority and incident state. Alert keeps the raw ints and
 * maps them to these names for the Display parameters, and it treats Resolved, Closed and Canceled
 * as final states.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    public enum Impact
    {
        None = 0,
        High = 1,
        Medium = 2,
        Low = 3,
    }

    public enum Urgency
    {
        None = 0,
        High = 1,
        Medium = 2,
        Low = 3,
    }

    public enum Priority
    {
        None = 0,
        Critical = 1,
        High = 2,
        Moderate = 3,
        Low = 4,
        Planning = 5,
    }

    public enum States
    {
        None = 0,
        New = 1,
        Active = 2,
        AwaitingProblem = 3,
        AwaitingUserInfo = 4,
        AwaitingEvidence = 5,
        Resolved = 6,
        Closed = 7,
        Canceled = 8
    }
}
