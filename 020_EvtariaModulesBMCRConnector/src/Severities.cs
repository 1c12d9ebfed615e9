/*
 * Holds four severity labels, Low to Critical, as static strings whose values match Urgencies
 * exactly.
 */
namespace Evtaria.Modules.BMCRConnector {
    public class Severities {
        public Severities() {
        }
        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }
}
