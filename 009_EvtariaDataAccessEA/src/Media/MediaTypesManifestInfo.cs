using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA.Media
{
    /// <summary>
    /// Represents the manifest containing information about available media types.
    /// </summary>
    public class MediaTypesManifestInfo
    {
        /// <summary>
        /// Gets or sets the ID of the MediaTypesManifest entry.
        /// </summary>
        public int? Id { get; internal set; }
        /// <summary>
        /// Gets or sets the addess displayname.
        /// Example: phone, telephone, mobile, ...
        /// </summary>
        public string AddressDisplay { get; set; }
        /// <summary>
        /// Gets or sets the tooltip displayed on UI, when hoering over the address field.
        /// </summary>
        public string AddressTooltip { get; set; }
        /// <summary>
        /// Gets or sets the media type.
        /// </summary>
        public string MediaType { get; set; }
        /// <summary>
        /// Gets or sets the media displayname that will be displayed on the UI.
        /// Example: Voice Call, Fax, SMS, ...
        /// </summary>
        public string MediaTypeDisplay { get; set; }
        /// <summary>
        /// Gets or sets the media type tooltip.
        /// </summary>
        public string MediaTypeTooltip { get; set; }
        /// <summary>
        /// Gets or sets the media type icon.
        /// </summary>
        public string MediaTypeIcon { get; set; }
        /// <summary>
        /// Gets or sets the site.
        /// </summary>
        public string Site { get; set; }
        /// <summary>
        /// Gets or sets the site diplay.
        /// Is displayed in the addressbook. Can be for example country.
        /// </summary>
        public string SiteDisplay { get; set; }
        /// <summary>
        /// Gets or sets the optional meta data.
        /// </summary>
        public string Meta { get; set; }
        /// <summary>
        /// Gets or sets the optional device.
        /// </summary>
        public string Device { get; set; }
        /// <summary>
        /// Gets or sets the orders. Determines the display order on UI. Lowest order gets displayed first.
        /// </summary>
        public int? Order { get; set; }
        /// <summary>
        /// Gets or sets the media type options.
        /// </summary>
        public MediaTypeManifestOptions Options { get; set; }
        /// <summary>
        /// Gets or sets the user profile id.
        /// </summary>
        public int? ProfileId { get; set; }

        /// <summary>
        /// Converts a MediaTypesManifest database object to a MediaTypesManifestInfo.
        /// </summary>
        /// <param name="mediaTypesManifest">MediaTypesManifest from database.</param>
        /// <returns>MediaTypesManifestInfo object.</returns>
        public static MediaTypesManifestInfo FromMediaTypesManifest(MediaTypesManifest mediaTypesManifest)
        {
            // A null record gives null instead of throwing. The database ID is copied into Id,
            // which can only be set inside this assembly.
            return mediaTypesManifest == null ? null :
                new MediaTypesManifestInfo()
                {
                    Id = mediaTypesManifest.ID,
                    MediaType = mediaTypesManifest.MediaType,
                    MediaTypeDisplay = mediaTypesManifest.MediaTypeDisplay,
                    MediaTypeTooltip = mediaTypesManifest.MediaTypeTooltipDisplay,
                    MediaTypeIcon = mediaTypesManifest.Icon,
                    Site = mediaTypesManifest.Site,
                    SiteDisplay = mediaTypesManifest.SiteDisplay,
                    AddressDisplay = mediaTypesManifest.AddressDisplayName,
                    AddressTooltip = mediaTypesManifest.AddressTooltipDisplay,
                    Meta = mediaTypesManifest.Meta,
                    Order = mediaTypesManifest.DisplayOrder,
                    Options = EnumHelper.ParseToEnum(mediaTypesManifest.Options, MediaTypeManifestOptions.None),
                    Device = mediaTypesManifest.Device
                };
        }
        /// <summary>
        /// Converts a MediaTypesManifestInfo to a MediaTypesManifest database object.
        /// </summary>
        /// <param name="info">MediaTypesManifestInfo to convert.</param>
        /// <returns>MediaTypesManifest database object.</returns>
        public static MediaTypesManifest ToMediaTypesManifest(MediaTypesManifestInfo info)
        {
            // A null info gives null. The profile id is not copied here, so a round
            // trip through the database record loses it.
            return info == null ? null : new MediaTypesManifest
            {
                ID = info.Id ?? -1,
                MediaType = info.MediaType,
                MediaTypeDisplay = info.MediaTypeDisplay,
                MediaTypeTooltipDisplay = info.MediaTypeTooltip,
                Icon = info.MediaTypeIcon,
                Site = info.Site,
                SiteDisplay = info.SiteDisplay,
                AddressDisplayName = info.AddressDisplay,
                AddressTooltipDisplay = info.AddressTooltip,
                Meta = info.Meta,
                DisplayOrder = info.Order,
                Options = (int)info.Options,
                Device = info.Device,
            };
        }
    }
}
