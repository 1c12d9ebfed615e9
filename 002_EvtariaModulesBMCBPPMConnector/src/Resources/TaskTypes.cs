/*
 * Task kinds: None as the zero default, plus incident creation.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Resources
{
    public enum TaskTypes
    {
        None = 0,
        CreateIncident = 1
    }
}
