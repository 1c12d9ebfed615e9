/*
 * Severity names as strings, listed from OK to CRITICAL. They are static fields rather than
 * constants, so they cannot serve as switch case labels.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	public class Severities
    {
        public static string OK = "OK";
        public static string INFO = "INFO";
        public static string UNKNOWN = "UNKNOWN";
        public static string MINOR = "MINOR";
        public static string WARNING = "WARNING";
        public static string MAJOR = "MAJOR";
        public static string CRITICAL = "CRITICAL";
    }

}
