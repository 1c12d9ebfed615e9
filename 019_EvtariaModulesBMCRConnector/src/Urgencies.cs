/*
 * Urgency names; each holds a keyword that StringToUrgencyType searches for.
 */
namespace Evtaria.Modules.BMCRConnector
{
    public class Urgencies
    {
        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }
}
