/*
 * Channel item kinds numbered 0 to 18 in sequence, unlike the single-bit values of
 * NotificationChannelTypes. A numeric cast between the two therefore loses meaning: Email is 6
 * here but 4 there. The Obsolete attribute without an error flag makes every use raise a compiler
 * warning that names the replacement.
 */
using System;

namespace Evtaria.Web.UI.Media
{
    [Obsolete("NotificationChannelTypes should be used instead, because the enum does not map back onto MediaType.MediaTypes. At the moment, this is used in the policies / callout management.")]
    public enum NotificationChannelItemTypes
    {
        Undefined = 0,
        FF = 1,
        FM = 2,
        CB = 3,
        SMS = 4,
        MMS = 5,
        Email = 6,
        VoiceCall = 7,
        VoiceCallWork = 8,
        VoiceCallHome = 9,
        VoiceCallMobile = 10,
        Push = 11,
        PushIP = 12,
        IM = 13,
        Paging = 14,
        Fax = 15,
        EmailOnly = 16,
        EmailSms = 17,
        VoiceCallBasic = 18,
    }
}
