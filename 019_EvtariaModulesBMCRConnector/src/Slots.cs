/*
 * Slot key names for the urgency and impact values.
 */
namespace Evtaria.Modules.BMCRConnector
{
    public class Slots
    {
        public static string Urgency = "Urgency";
        public static string Impact = "Impact";
    }
}
