/*
 * Holds the display data for one media channel: its route, media type, site, device, address texts
 * and image, with derived properties that choose what to show. ID, DestinationDisplay,
 * MediaChannelDisplay and ImageUrl are computed from the other properties each time they are read.
 */
using System.Web.UI.WebControls;
using static Evtaria.Common.Definitions.MediaType;

namespace Evtaria.Web.UI
{
    public class MediaChannel
    {
        public int ID
        {
            // Equal routes give equal IDs, but different routes can share a hash; a null Route
            // throws.
            get { return Route.GetHashCode(); }
        }

        public string Route { get; set; }
        public string MediaTypeDisplay { get; set; }
        public string MediaTypeDisplayTooltip { get; set; }
        public string AddressDisplay { get; set; }
        public string AddressDisplayTooltip { get; set; }
        public string SiteDisplay { get; set; }
        public string DestinationDisplay
        {
            get
            {
                // Channels with a device show their site text, and the rest show their address.
                if (!string.IsNullOrEmpty(Device))
                {
                    return SiteDisplay;
                }
                else
                {
                    return AddressDisplay;
                }
            }
        }
        public string ImageUrl
        {
            get
            {
                if (this.MediaTypeImage != null)
                {
                    return MediaTypeImage.ImageUrl;
                }

                return null;
            }
        }

        public Image MediaTypeImage { get; set; }

        public int? ManifestID { get; set; }

        public string MediaChannelDisplay
        {
            get
            {
                // E.g. "Phone" with site "Work" gives "Phone (Work)"; a missing site or one equal
                // to the type text gives just "Phone".
                if (string.IsNullOrEmpty(SiteDisplay))
                {
                    return MediaTypeDisplay;
                }
                if (!SiteDisplay.Equals(MediaTypeDisplay))
                {
                    return string.Format("{0} ({1})", MediaTypeDisplay, SiteDisplay);
                }
                else
                {
                    return MediaTypeDisplay;
                }
            }
        }

        public string Site { get; set; }

        public string Device { get; set; }

        public MediaTypes MediaType { get; set; }

        public MediaChannel()
        {

        }

    }
}
