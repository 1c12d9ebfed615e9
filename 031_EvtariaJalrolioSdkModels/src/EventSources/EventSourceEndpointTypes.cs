/*
 * Endpoint types stored as short; the numbers differ from EventSourceTypes, where Voice is 6
 * rather than 4.
 */
namespace Evtaria.Jalrolio.Sdk.Models.EventSources
{
    public enum EventSourceEndpointTypes : short
    {
        None            = 0,
        Mail            = 1,
        Webhook         = 2,
        Script          = 3,
        Voice           = 4
    }
}
