/*
 * Holds one notification profile for the UI: an ordered chain of media types plus either a set of
 * time frames or, for the default profile, none. It converts from the database NotificationProfile
 * entity, merging the per-day time frames into spanning TimeFrameInfos, and back to an entity,
 * splitting them per day again. CreateUIControlValues picks a localized description for the
 * profile and cuts it around a <link>…</link> marker into text, link text and trailing text for
 * rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using EADB = Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI
{
    [Serializable]
    public class NotificationProfileInfo
    {
        #region NotificationProfileInfo instantiation
        ///////////////////////////////////////////////////////////////
        public ModificationIndicators ModificationIndicator { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; private set; }
        public List<MediaChainMediaTypeInfo> MediaTypeInfos { get; private set; }
        public List<TimeFrameInfo> TimeFrameInfos { get; private set; }
        public List<MediaChainMediaTypeInfo> MediaTypeInfosUnavailable { get; private set; }

        /// <summary>
        /// TimeFrameInfos stays null here and IsDefault stays false; the helper checks below treat
        /// a null list the same as an empty one.
        /// </summary>
        public NotificationProfileInfo()
        {
            ModificationIndicator = ModificationIndicators.None;
            MediaTypeInfos = new List<MediaChainMediaTypeInfo>();
            MediaTypeInfosUnavailable = new List<MediaChainMediaTypeInfo>();
        }

        /// <summary>
        /// Passing null time frames marks the profile as default; any array, even an empty one,
        /// makes it a non-default profile.
        /// </summary>
        public NotificationProfileInfo(string strName, TimeFrameInfo[] timeFrames)
            : this()
        {
            Name = strName;
            if (timeFrames != null)
            {
                TimeFrameInfos = new List<TimeFrameInfo>(timeFrames);
                IsDefault = false;
            }
            else
            {
                IsDefault = true;
            }
        }

        /// <summary>
        /// Only the ID and the time frame profile are read from the entity, so the media lists stay
        /// empty. A missing TimeFrameProfile marks the profile as default and leaves Name unset.
        /// </summary>
        private NotificationProfileInfo(EADB.NotificationProfile profile)
            : this()
        {
            ID = profile.ID;
            if (profile.TimeFrameProfile != null)
            {
                Name = profile.TimeFrameProfile.Name;
                List<TimeFrameInfo> lstTimeFrameInfos = new List<TimeFrameInfo>();
                foreach (EADB.TimeFramesPerDay timeFramePerDay in profile.TimeFrameProfile.TimeFramesPerDays)
                {
                    lstTimeFrameInfos.Add(TimeFrameInfo.FromTimeFramesPerDay(timeFramePerDay));
                }
                // The day entries are merged across days, so one info can span several weekdays;
                // ToNotificationProfile splits them per day again.
                TimeFrameInfos = TimeFrameInfo.CombineTimeFrameInfosOverAllDays(lstTimeFrameInfos);
            }
            else
            {
                IsDefault = true;
            }
        }

        public static NotificationProfileInfo FromNotificationProfile(EADB.NotificationProfile profile)
        {
            return new NotificationProfileInfo(profile);
        }


        public EADB.NotificationProfile ToNotificationProfile(int nUserID)
        {
            EADB.NotificationProfile profile = new EADB.NotificationProfile();
            profile.ID = ID;
            profile.Options = 0;
            profile.ProfileID = nUserID;
            profile.MediaChain = new EADB.MediaChain();
            // A default profile is saved without a time frame profile, so the block below that
            // fills it is skipped.
            profile.TimeFrameProfile = IsDefault ? null : new EADB.TimeFrameProfile();

            // MediaChain
            profile.MediaChain.Options = 0;
            profile.MediaChain.MediaChainItems = new System.Data.Linq.EntitySet<EADB.MediaChainItem>();
            foreach (MediaChainMediaTypeInfo mediaInfo in MediaTypeInfos)
            {
                EADB.MediaChainItem item = new EADB.MediaChainItem();
                item.ID = 0;
                item.MediaTypeID = mediaInfo.MediaTypeManifestID;
                item.Options = 0;
                // The chain order is taken from MediaTypePosition, and Options is 1 only when the
                // nag channel is used, otherwise 0.
                item.Order = mediaInfo.MediaTypePosition;
                if (mediaInfo.UseNagChannel)
                {
                    item.Options = 1;
                }

                profile.MediaChain.MediaChainItems.Add(item);
            }

            // Profile
            if (!IsDefault)
            {
                profile.TimeFrameProfile.Name = Name;
                profile.TimeFrameProfile.Description = "";
                profile.TimeFrameProfile.Options = 0;
                profile.TimeFrameProfile.Type = 1;
                profile.TimeFrameProfile.TimeFramesPerDays = new System.Data.Linq.EntitySet<EADB.TimeFramesPerDay>();
                // The infos are first combined per day, and each one may expand into several day
                // rows, so AddRange is used.
                foreach (TimeFrameInfo info in TimeFrameInfo.CombineTimeFrameInfosPerDay(TimeFrameInfos))
                {
                    profile.TimeFrameProfile.TimeFramesPerDays.AddRange(info.ToTimeFramesPerDay());
                }
            }

            return profile;
        }

        public void SortMedias()
        {
            // Entries are sorted by position and then renumbered from 1 without gaps; for example
            // positions 2, 5, 9 become 1, 2, 3. LINQ orderby is stable, so equal positions keep
            // their list order.
            MediaTypeInfos = (from info in MediaTypeInfos orderby info.MediaTypePosition select info).ToList();

            int i = 1;
            foreach (MediaChainMediaTypeInfo mediaInfo in MediaTypeInfos)
            {
                mediaInfo.MediaTypePosition = i++;
            }
        }
        #endregion

        #region Public user code
        #region UI Object Values
        public string DescriptionPart1 { get; private set; }
        public string TimeFrameLinkText { get; private set; }
        public string TimeFrameLinkTooltip { get; private set; }
        public string DescriptionPart2 { get; private set; }

        public bool ShowTimeFrameLink
        {
            get
            {
                return !string.IsNullOrEmpty(TimeFrameLinkText);
            }
        }

        /// <summary>
        /// For a default profile, Name is replaced by the localized default name, and the
        /// description depends on whether it is the only profile. Otherwise the text depends on the
        /// time frames: none, any full-time frame, or a single-day versus multi-day first frame.
        /// The interval texts are formatted with the short description and carry a link marker.
        /// TimeFrameLinkTooltip is assigned only on the interval path, so the other paths keep
        /// whatever value it had before.
        /// </summary>
        public void CreateUIControlValues(bool bIsOneAndOnlyProfile)
        {
            string strTmp = string.Empty;
            if (IsDefault)
            {
                Name = Resources.StringTable.NOT_PROFILE_DEFAULT;
                
                if(bIsOneAndOnlyProfile)
                {
                    strTmp = Resources.UserMessages.NOT_PROFILE_DESCRIPTION_ONE_AND_ONLY_PROFILE;
                }
                else
                {
                    strTmp = Resources.UserMessages.NOT_PROFILE_DESCRIPTION_DEFAULT;
                }
            }
            else
            {
                if (!HasTimeFrames())
                {
                    strTmp = Resources.UserMessages.NOT_PROFILE_DESCRIPTION_NO_TIMEFRAMES;
                }
                else
                {
                    if (IsFullTimeInterval())
                    {
                        strTmp = Resources.UserMessages.NOT_PROFILE_DESCRIPTION_FULLTIME_TIMEFRAME;
                    }
                    else
                    {
                        if (IsOneDayInterval())
                        {
                            strTmp = Resources.UserMessages.NOT_PROFILE_DESCRIPTION_SINGLE_DAY_INTERVAL; //<link>{0}</link>
                        }
                        else
                        {
                            strTmp = Resources.UserMessages.NOT_PROFILE_DESCRIPTION_MULTI_DAY_INTERVAL; //<link>{0}</link>
                        }
                        strTmp = string.Format(strTmp, GetTimeFrameShortDescription());
                        TimeFrameLinkTooltip = GetTimeFrameDescription();
                    }
                }
            }

            // The offsets 6 and 7 are the lengths of "<link>" and "</link>". For example, "Active
            // <link>Mon 8-17</link> only" gives "Active ", "Mon 8-17" and " only". If either
            // marker is missing, the whole text goes into part 1.
            int nOpenLinkPos = strTmp.IndexOf("<link>");
            int nCloseLinkPos = strTmp.IndexOf("</link>");
            if (nOpenLinkPos < 0 || nCloseLinkPos < 0)
            {
                DescriptionPart1 = strTmp;
                TimeFrameLinkText = string.Empty;
                DescriptionPart2 = string.Empty;
            }
            else
            {
                DescriptionPart1 = strTmp.Substring(0, nOpenLinkPos);
                TimeFrameLinkText = strTmp.Substring(nOpenLinkPos + 6,
                                                        nCloseLinkPos - nOpenLinkPos - 6);
                DescriptionPart2 = strTmp.Substring(nCloseLinkPos + 7);
            }
        }
        #endregion
        #endregion

        #region Private helper code
        #region 'CreateUIControlValues' Helper methods
        private bool HasTimeFrames()
        {
            return (TimeFrameInfos!=null && TimeFrameInfos.Count>0);
        }
        /// <summary>
        /// Returns true as soon as any single frame is full time, even when the others are not.
        /// </summary>
        private bool IsFullTimeInterval()
        {
            if (!HasTimeFrames())
            {
                return false;
            }

            foreach (TimeFrameInfo tfInfo in TimeFrameInfos)
            {
                if (tfInfo.IsFullTime())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the first TimeFrameInfo starts and ends
        /// on the same weekday.
        /// </summary>
        private bool IsOneDayInterval()
        {
            if (!HasTimeFrames())
            {
                return false;
            }
            // Only the first time frame decides; later frames are not checked.
            return TimeFrameInfos[0].WeekdayStart == TimeFrameInfos[0].WeekdayEnd;
        }
        private string GetTimeFrameShortDescription()
        {
            if (!HasTimeFrames())
            {
                return string.Empty;
            }

            // Shows one frame in full, or the first frame followed by ",..." when there are more;
            // the tooltip below then lists all of them.
            if (TimeFrameInfos.Count == 1)
            {
                return TimeFrameInfos[0].ToString();
            }
            else
            {
                return TimeFrameInfos[0].ToString() + ",...";
            }
        }

        /// <summary>
        /// Checks all TimeFrameInfos and concatenates them
        /// </summary>
        private string GetTimeFrameDescription()
        {
            if (!HasTimeFrames())
            {
                return string.Empty;
            }

            string strDesc = string.Empty;
            // Joins every frame's text with ", " and no trailing separator.
            foreach (TimeFrameInfo info in TimeFrameInfos)
            {
                if (strDesc.Length > 0)
                {
                    strDesc += ", ";
                }
                strDesc += info.ToString();
            }

            return strDesc;
        }
        #endregion
        #endregion
    }
}
