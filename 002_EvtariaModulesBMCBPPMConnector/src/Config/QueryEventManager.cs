/*
 * Holds a single configuration parameter, the event manager name, as text.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Config
{
    public class QueryEventManager
    {
        [Modules.ConfigurationParam]
        public string EventManager { get; set; }
    }
}
