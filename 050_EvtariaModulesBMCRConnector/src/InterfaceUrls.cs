/*
 * Holds the incident interface's service name as one static string field.
 */
namespace Evtaria.Modules.BMCRConnector
{
    
    public class InterfaceUrls
    {
        
        public static string IncidentInterface = "EVTARIA_IncidentInterface_WS";
        
    }
}
