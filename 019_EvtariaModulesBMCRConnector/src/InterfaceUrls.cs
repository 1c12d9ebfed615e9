namespace Evtaria.Modules.BMCRConnector
{
    public class InterfaceUrls
    {
        /// <summary>
        /// Name of the IXDALIN incident web service, appended to the configured server URL.
        /// </summary>
        public static string IncidentInterface = "IXDALIN_HPD_IncidentInterface_Evtaria";
    }
}
