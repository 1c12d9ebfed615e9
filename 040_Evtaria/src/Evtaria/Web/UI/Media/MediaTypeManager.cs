/*
 * Creates and deletes media type manifest records through MediaDataManager. It also maps a media
 * type to the display key, tooltip key and icon path stored on a new record.
 */
using System;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Media;

namespace Evtaria.Web.UI.Media
{
    public static class MediaTypeManager
    {
        public static int? InsertMediaTypeManifest(int? nProfileId, MediaType.MediaTypes mediaType, string strSite, MediaTypeManifestOptions options)
        {
            // Returns null for an empty site, for a notification channel workflow site, or for a
            // manifest that already exists. Otherwise it returns the value from
            // InsertMediaTypesManifest.
            if (string.IsNullOrEmpty(strSite))
                return null;
            if (MediaChannelManager.IsNotificationChannelWorkflow(strSite))
                return null;
            // Trimming comes after the empty check, so a site made only of spaces passes it and is
            // stored as an empty string.
            if (strSite != null)
                strSite = strSite.Trim();

            MediaTypesManifestInfo infoManifest = new MediaTypesManifestInfo()
            {
                MediaType = MediaType.MediaTypesToString(mediaType),
                Site = strSite,
                SiteDisplay = strSite,
                AddressDisplay = strSite,
                AddressTooltip = strSite,
                Options = options,
                ProfileId = nProfileId
            };
            // The existence check runs on type, site, options and profile before the display
            // fields are filled. Those fields are needed only for a record that is inserted.
            if (MediaDataManager.ExistsMediaTypesManifest(infoManifest))
                return null;

            infoManifest.MediaTypeDisplay = GetMediaTypeDisplayKey(mediaType);
            infoManifest.MediaTypeTooltip = GetMediaTypeTooltipKey(mediaType);
            infoManifest.MediaTypeIcon = GetMediaTypeIconUrl(mediaType);

            return MediaDataManager.InsertMediaTypesManifest(infoManifest);
        }

        public static string GetMediaTypeDisplayKey(MediaType.MediaTypes mediaType)
        {
            // Only Sms, Email and VTS get a message-type key. Every other type falls back to its
            // MediaTypesToString text.
            switch (mediaType)
            {
                case MediaType.MediaTypes.Sms:
                    return "MESSAGE_TYPE_SMS";
                case MediaType.MediaTypes.Email:
                    return "MESSAGE_TYPE_EMAIL";
                case MediaType.MediaTypes.VTS:
                    return "MESSAGE_TYPE_VOICE";
            }
            return MediaType.MediaTypesToString(mediaType);
        }

        public static string GetMediaTypeTooltipKey(MediaType.MediaTypes mediaType)
        {
            // Uses the same mapping as GetMediaTypeDisplayKey.
            switch (mediaType)
            {
                case MediaType.MediaTypes.Sms:
                    return "MESSAGE_TYPE_SMS";
                case MediaType.MediaTypes.Email:
                    return "MESSAGE_TYPE_EMAIL";
                case MediaType.MediaTypes.VTS:
                    return "MESSAGE_TYPE_VOICE";
            }
            return MediaType.MediaTypesToString(mediaType);
        }

        public static string GetMediaTypeIconUrl(MediaType.MediaTypes mediaType)
        {
            // Returns application-relative paths. Types without their own icon get the plain note
            // image.
            switch (mediaType)
            {
                case MediaType.MediaTypes.Sms:
                    return "~/images/Media/SMS.png";
                case MediaType.MediaTypes.Email:
                    return "~/images/media/mail2.png";
                case MediaType.MediaTypes.VTS:
                    return "~/images/media/phone_speaker.png";
                case MediaType.MediaTypes.Mms:
                    return "~/images/media/photo_landscape2.png";
            }
            return "~/images/media/note_plain.png";
        }

        public static void DeleteMediaTypesManifest(int nManifestId)
        {
            // Deletes by manifest ID with no checks of its own.
            MediaDataManager.DeleteMediaTypesManifest(nManifestId);
        }
    }
}
