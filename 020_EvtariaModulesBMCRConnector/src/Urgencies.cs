/*
 * Holds four urgency labels, Low to Critical, as static strings identical to those in Severities.
 */
namespace Evtaria.Modules.BMCRConnector {
    public class Urgencies {
        public Urgencies() {
        }
        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }
}
