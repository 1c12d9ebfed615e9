/*
 * Holds two static key names, each string equal to its own field name.
 */
namespace Evtaria.Modules.BMCRConnector {
    public class Slots {
        public Slots() {
        }
        public static string Urgency = "Urgency";
        public static string Impact = "Impact";
    }
}
