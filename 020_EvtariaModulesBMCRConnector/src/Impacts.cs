/*
 * Holds the four impact labels, from smallest to largest, as static strings. Each label joins a
 * size word and a reach word with a slash.
 */
namespace Evtaria.Modules.BMCRConnector {
    public class Impacts {
        public Impacts() {
        }
        public static string Minor = "Minor/Localized";
        public static string Moderate = "Moderate/Limited";
        public static string Significant = "Significant/Large";
        public static string Extensive = "Extensive/Widespread";
    }
}
