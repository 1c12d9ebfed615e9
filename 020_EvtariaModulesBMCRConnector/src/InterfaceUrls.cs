/*
 * Holds three static interface names rather than full URLs. IncidentInterface matches the name
 * used in the SOAP client's binding namespace.
 */
namespace Evtaria.Modules.BMCRConnector {
    public class InterfaceUrls {
        public InterfaceUrls() {
        }
        public static string IncidentInterface = "HPD_IncidentInterface_WS";
        public static string IncidentServiceInterface = "HPD_IncidentServiceInterface";
        public static string UserInterface = "User";
    }
}
