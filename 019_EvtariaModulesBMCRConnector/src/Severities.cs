/*
 * Severity names as plain strings, the same four words as Urgencies.
 */
namespace Evtaria.Modules.BMCRConnector
{
    public class Severities
    {
        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }
}
