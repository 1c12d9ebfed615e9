/*
 * Device platform codes, with None = 0 as the unset default.
 */
namespace Evtaria.Models.Common
{
    public enum DeviceTypes
    {
        None            = 0,
        Windows         = 1,
        WindowsPhone    = 2,
        Android         = 3,
        iOS             = 4,
        BlackBerry      = 5,
    } // enum
} // namespace
