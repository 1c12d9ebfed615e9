/*
 * Names numeric service type codes as unsigned 32-bit values; the numbering skips 7, 8, 11 and 12.
 */
namespace Evtaria.Messaging.Transports
{
    public enum ServiceTypes : uint
    {
        NoTraffic = 0,
        BestEffort = 1,
        ControlledLoad = 2,
        Guaranteed = 3,
        NetworkUnavailable = 4,
        GeneralInformation = 5,
        NoChange = 6,
        NonConforming = 9,
        NetworkControl = 10,
        Qualitative = 13
    }
}
