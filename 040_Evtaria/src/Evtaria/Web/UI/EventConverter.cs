/*
 * Turns an event type string into a web image control whose picture and localized tooltip show
 * that event's severity.
 */
#region USING DIRECTIVES

using Evtaria.Web.UI;

#endregion // USING DIRECTIVES

namespace Evtaria.Web.UI
{
    public class EventConverter : BaseConverter
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EventConverter()
        {
        }

        #endregion // Constructors

        #region Public Functions

        /// <summary>
        /// Returns an image depending on the passed event type.
        /// </summary>
        /// <param name="strEventType">The event message type.</param>
        /// <returns>An <see cref="System.Web.UI.WebControls.Image">image</see>.</returns>
        public System.Web.UI.WebControls.Image GetEventTypeImage(string strEventType)
        {
            // A new Image is created for each call.
            System.Web.UI.WebControls.Image imgSeverity = new System.Web.UI.WebControls.Image();
            // Only the exact lowercase values "information", "error" and "warning" match; any
            // other value, including null or different casing, returns an image with no URL or
            // tooltip set.
            switch (strEventType)
            {
                case "information":
                    imgSeverity.ImageUrl = "~/images/information.png";
                    imgSeverity.ToolTip = Resources.StringTable.EVENTS_TYPE_INFO;
                    break;
                case "error":
                    imgSeverity.ImageUrl = "~/images/error.png";
                    imgSeverity.ToolTip = Resources.StringTable.EVENTS_TYPE_ERROR;
                    break;
                case "warning":
                    imgSeverity.ImageUrl = "~/images/sign_warning.png";
                    imgSeverity.ToolTip = Resources.StringTable.EVENTS_TYPE_WARNING;
                    break;
            }
            return imgSeverity;
        }

        #endregion // Public Functions
    }
}
