/*
 * Maps a system event type string to an icon URL and a localized tooltip for display. Only
 * "information", "warning" and "error" are recognized, matched case-sensitively. Any other value,
 * including null, is shown as information in both methods.
 */
namespace Evtaria.Web.UI
{
    public class SystemEventsManager
    {
        public SystemEventsManager()
        {
        }

        public static string GetImageUrl(string input)
        {
            switch (input)
            {
                case "information":
                    return "~/images/information.png";
                case "warning":
                    return "~/images/sign_warning.png";
                case "error":
                    return "~/images/error.png";
                default:
                    return "~/images/information.png";
            }
        }

        public static string GetImageTooltip(string input)
        {
            switch (input)
            {
                case "information":
                    return Resources.StringTable.EVENTS_TYPE_INFO;
                case "warning":
                    return Resources.StringTable.EVENTS_TYPE_WARNING;
                case "error":
                    return Resources.StringTable.EVENTS_TYPE_ERROR;
                default:
                    return Resources.StringTable.EVENTS_TYPE_INFO;
            }
        }
    }
}
