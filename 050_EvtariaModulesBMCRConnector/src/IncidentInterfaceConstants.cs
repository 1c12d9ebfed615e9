/*
 * Defines fixed text values for four severity, four urgency and four impact levels, plus the
 * Urgency and Impact slot names, all as public static string fields.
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
    
    public class Urgencies
    {
        /// <summary>
        /// These are the same four words as Severities, kept in a separate class.
        /// </summary>
        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }
    
    public class Impacts
    {
        /// <summary>
        /// Impact values are two terms joined by a slash.
        /// </summary>
        public static string Minor = "Minor/Localized";
        public static string Moderate = "Moderate/Limited";
        public static string Significant = "Significant/Large";
        public static string Extensive = "Extensive/Widespread";
    }
    
    public class Slots
    {
        public static string Urgency = "Urgency";
        public static string Impact = "Impact";
    }
}
