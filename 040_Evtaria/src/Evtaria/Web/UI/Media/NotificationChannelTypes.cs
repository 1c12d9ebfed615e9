/*
 * Channel kinds as bit values: SMS 1, MMS 2, Email 4, up to CB at 1<<18. Default is 0, and every
 * other member is a distinct single bit.
 */
namespace Evtaria.Web.UI.Media
{
    public enum NotificationChannelTypes
    {
        Default = 0,

        SMS = 1,
        MMS = 2,
        Email = 1 << 2,
        IM = 1 << 3, // inkl. AIM, ICQ..

        Voice = 1 << 4,
        Paging = 1 << 5,
        Fax = 1 << 7,
        Push = 1 << 8,
        PushIP = 1 << 10,

        FF = 1 << 16,
        FM = 1 << 17,
        CB = 1 << 18,
    }
}
