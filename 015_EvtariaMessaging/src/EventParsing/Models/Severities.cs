/*
 * Defines three severity levels whose implicit values run 0, 1 and 2 in declaration order.
 */
namespace Evtaria.Messaging.EventParsing.Models
{
    public enum Severities
    {
        Low,

        Major,

        Critical
    }
}
