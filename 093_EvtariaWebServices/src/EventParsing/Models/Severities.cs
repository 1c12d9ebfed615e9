/*
 * Defines three severity levels, numbered 0 to 2 in declared order: Low, Major, Critical.
 */
namespace Evtaria.Web.Services.EventParsing.Models
{
    public enum Severities
    {
        Low,
        Major,
        Critical
    }
}
