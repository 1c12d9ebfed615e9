/*
 * Holds one shared constant; as a const, its value is copied into each referencing assembly when
 * that assembly is built.
 */
namespace Evtaria.Jalrolio.Sdk.Models
{
    public static class Constants
    {
        public const         string UnknownClaimsUserIdString                       = "Unknown";
    }
}
