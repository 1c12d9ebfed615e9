/*
 * Status values for a channel service; Unitialized is first, so it is the zero default.
 */
namespace Evtaria.Modules.ChannelHost.SubModule
{
    public enum ChannelServiceStatusCodes
    {
        Unitialized,
        Inactive,
        OK,
        UnknownError,
        Starting,
        NotLicensed,
        Invalid,
        Suspended
    }
}
