/*
 * Reads, saves, deletes and backs up notification profiles through LINQ to SQL, with each method
 * opening its own context from GetDataContext and disposing it before it returns. The read and
 * update paths set DataLoadOptions so that media chains, chain items and time-frame profiles load
 * together with the profile. Saving matches stored child rows to incoming ones by position, not by
 * key: it reuses stored rows, appends extra ones and deletes leftovers. BackupMediaChainItem
 * writes one backup row per profile's chain and media type, and GetMediaChainItemsBackup reads
 * those rows back.
 */
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA.Profiles
{
    /// <summary>
    /// Every member is static, and the class is abstract so it is never instantiated.
    /// </summary>
    public abstract class NotificationProfilesDataManager : BaseDataManager
    {
        /// <summary>
        /// Returns every notification profile whose ProfileID equals the argument, sorted by
        /// TimeFrameProfileID from highest to lowest, or an empty list when none match.
        /// </summary>
        public static List<NotificationProfile> GetNotificationProfiles(int nProfileID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Eager loading fills in the chain, its items, each item's media type manifest,
                // the time-frame profile and its per-day frames. Without it, reading these
                // relations after the context is disposed would fail.
                var loadOptions = new System.Data.Linq.DataLoadOptions();
                loadOptions.LoadWith<NotificationProfile>(np => np.MediaChain);
                loadOptions.LoadWith<MediaChain>(mc => mc.MediaChainItems);
                loadOptions.LoadWith<MediaChainItem>(mci => mci.MediaTypesManifest);
                loadOptions.LoadWith<NotificationProfile>(np => np.TimeFrameProfile);
                loadOptions.LoadWith<TimeFrameProfile>(tfp => tfp.TimeFramesPerDays);
                dataContext.LoadOptions = loadOptions;

                // ToList runs the query inside the using block; a deferred query would run only
                // after the context had been disposed.
                return dataContext.NotificationProfiles
                    .Where(profile => profile.ProfileID == nProfileID)
                    .OrderByDescending(profile => profile.TimeFrameProfileID)
                    .ToList();
            }
        }

        public static void DeleteNotificationProfiles(List<int> nIDs)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Contains becomes a SQL IN filter, so IDs with no matching row are skipped and an
                // empty list deletes nothing.
                var existingProfiles = dataContext.NotificationProfiles.Where(profile => nIDs.Contains(profile.ID));
                dataContext.NotificationProfiles.DeleteAllOnSubmit(existingProfiles);

                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Inserts the profile when its ID is not positive or no row has that ID. Otherwise it
        /// copies the editable fields onto the stored entity and reconciles its media chain items
        /// and per-day time frames.
        /// </summary>
        public static void UpdateNotificationProfile(NotificationProfile profile)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                var loadOptions = new System.Data.Linq.DataLoadOptions();
                loadOptions.LoadWith<NotificationProfile>(np => np.MediaChain);
                loadOptions.LoadWith<MediaChain>(mc => mc.MediaChainItems);
                loadOptions.LoadWith<NotificationProfile>(np => np.TimeFrameProfile);
                loadOptions.LoadWith<TimeFrameProfile>(tfp => tfp.TimeFramesPerDays);

                dataContext.LoadOptions = loadOptions;
                NotificationProfile notificationProfile = null;
                if (profile.ID > 0)
                {
                    notificationProfile = dataContext.NotificationProfiles.Where(prof => prof.ID == profile.ID).SingleOrDefault();
                }
                if (notificationProfile == null)
                {
                    // The whole object graph passed in is inserted, and the caller's instance
                    // becomes tracked by this context.
                    dataContext.NotificationProfiles.InsertOnSubmit(profile);
                }
                else
                {
                    notificationProfile.Options = profile.Options;

                    // On this path both the stored and the incoming profile must have a
                    // MediaChain, or this line throws.
                    notificationProfile.MediaChain.Options = profile.MediaChain.Options;

                    // Stored items sorted by ID form a queue of rows to reuse.
                    var profileItems = notificationProfile.MediaChain.MediaChainItems.OrderBy(med => med.ID).ToList();
                    int nIndex = 1;
                    // Incoming items are taken in Order sequence, and each one overwrites the next
                    // stored row. Order is then renumbered from 1. Example: stored rows with IDs
                    // 5, 7 and 9 and incoming items with Order 2 and 4 give row 5 Order 1, row 7
                    // Order 2, and row 9 is deleted.
                    foreach (var updatedProfileItem in profile.MediaChain.MediaChainItems.OrderBy(med => med.Order))
                    {
                        if (profileItems.Count > 0)
                        {
                            var item = profileItems[0];
                            profileItems.RemoveAt(0);
                            item.Order = nIndex;
                            item.MediaTypeID = updatedProfileItem.MediaTypeID;
                            item.Options = updatedProfileItem.Options;
                        }
                        else
                        {
                            // Once the stored rows run out, each extra incoming item gets the next
                            // order number and is added to the chain, so it is inserted on submit.
                            updatedProfileItem.Order = nIndex;
                            notificationProfile.MediaChain.MediaChainItems.Add(updatedProfileItem);
                        }
                        nIndex++;
                    }

                    // Stored rows left unmatched are the surplus, and they are deleted.
                    dataContext.MediaChainItems.DeleteAllOnSubmit(profileItems);

                    // When either side has no time-frame profile, the reference is swapped as a
                    // whole. A null incoming profile detaches the stored one, and a null stored
                    // profile takes the incoming one.
                    if (profile.TimeFrameProfile == null || notificationProfile.TimeFrameProfile == null)
                    {
                        notificationProfile.TimeFrameProfile = profile.TimeFrameProfile;
                    }
                    else
                    {
                        notificationProfile.TimeFrameProfile.Name = profile.TimeFrameProfile.Name;
                        notificationProfile.TimeFrameProfile.Description = profile.TimeFrameProfile.Description;
                        notificationProfile.TimeFrameProfile.Options = profile.TimeFrameProfile.Options;
                        notificationProfile.TimeFrameProfile.Type = profile.TimeFrameProfile.Type;

                        if (notificationProfile.TimeFrameProfile.TimeFramesPerDays == null)
                        {
                            notificationProfile.TimeFrameProfile.TimeFramesPerDays = profile.TimeFrameProfile.TimeFramesPerDays;
                        }
                        else
                        {
                            // Per-day frames are matched by position in enumeration order without
                            // sorting, unlike the media chain items above.
                            var timeFrameItems = notificationProfile.TimeFrameProfile.TimeFramesPerDays.ToList();
                            foreach (var updatedTimeFrameItems in profile.TimeFrameProfile.TimeFramesPerDays.ToList())
                            {
                                if (timeFrameItems.Count > 0)
                                {
                                    var item = timeFrameItems[0];
                                    timeFrameItems.RemoveAt(0);

                                    item.DaysInterval = updatedTimeFrameItems.DaysInterval;
                                    item.DaysIntervalStart = updatedTimeFrameItems.DaysIntervalStart;
                                    item.FirstDayIndex = updatedTimeFrameItems.FirstDayIndex;
                                    item.LastDayIndex = updatedTimeFrameItems.LastDayIndex;
                                    item.TimePerDayBegin = updatedTimeFrameItems.TimePerDayBegin;
                                    item.TimePerDayEnd = updatedTimeFrameItems.TimePerDayEnd;
                                    item.Options = updatedTimeFrameItems.Options;
                                }
                                else
                                {
                                    notificationProfile.TimeFrameProfile.TimeFramesPerDays.Add(updatedTimeFrameItems);
                                }
                            }
                            // Stored frames left after the incoming ones have been applied are
                            // deleted.
                            dataContext.TimeFramesPerDays.DeleteAllOnSubmit(timeFrameItems);
                        }
                    }
                }
                // One submit commits the insert, or the whole update and its child deletions,
                // together.
                dataContext.SubmitChanges();
            }
        }
        /// <summary>
        /// Stores the current MediaChainItem of the provided MediaTypeID in the Backup table
        /// for each matching notification profile of the user.
        /// If no notification profile ID is provided, all notification profiles of the user are used.
        /// </summary>
        /// <param name="nUserId">The user profile ID.</param>
        /// <param name="nMediaTypeID">The media type ID.</param>
        /// <param name="nNotificationProfileID">The notification profile ID or null.</param>
        public static void BackupMediaChainItem(int nUserId, int nMediaTypeID, int? nNotificationProfileID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                var loadOptions = new System.Data.Linq.DataLoadOptions();
                loadOptions.LoadWith<NotificationProfile>(np => np.MediaChain);
                loadOptions.LoadWith<MediaChain>(mc => mc.MediaChainItems);
                loadOptions.LoadWith<MediaChain>(mc => mc.MediaChainItemsBackups);
                dataContext.LoadOptions = loadOptions;
                // A null notification profile ID matches all of the user's profiles.
                var profile = dataContext.NotificationProfiles.Where(p => p.ProfileID == nUserId && (nNotificationProfileID == null || p.ID == nNotificationProfileID)).ToList();
                foreach (var notificationProfile in profile)
                {
                    // An existing backup for this chain and media type is reused, so repeated
                    // calls overwrite it rather than adding rows.
                    var backupItem = notificationProfile.MediaChain.MediaChainItemsBackups.FirstOrDefault(m => m.MediaTypeID == nMediaTypeID);
                    var originalMediaChainItem = notificationProfile.MediaChain.MediaChainItems.FirstOrDefault(m => m.MediaTypeID == nMediaTypeID);

                    if (backupItem == null)
                    {
                        backupItem = new MediaChainItemsBackup();
                        dataContext.MediaChainItemsBackups.InsertOnSubmit(backupItem);
                    }

                    backupItem.MediaChainID = notificationProfile.MediaChainID;
                    backupItem.MediaTypeID = nMediaTypeID;

                    // When the chain has no item of this media type, the backup records Options 0
                    // and Order -1.
                    backupItem.Options = originalMediaChainItem != null ? originalMediaChainItem.Options : 0;
                    backupItem.Order = originalMediaChainItem != null ? originalMediaChainItem.Order : -1;

                }
                dataContext.SubmitChanges();
            }
        }
        /// <summary>
        /// Gets the backed up MediaChainItems of the provided MediaTypeID for the user.
        /// If no notification profile ID is provided, all notification profiles of the user are used.
        /// </summary>
        /// <param name="nUserId">The user profile ID.</param>
        /// <param name="nMediaTypeID">The media type ID.</param>
        /// <param name="nNotificationProfileID">The notification profile ID or null.</param>
        /// <returns>The list of backup items.</returns>
        public static List<MediaChainItemsBackup> GetMediaChainItemsBackup(int nUserId, int nMediaTypeID, int? nNotificationProfileID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Matches backups through their chain's notification profiles. Any keeps a backup
                // from appearing twice when several of the user's profiles share one chain.
                return dataContext.MediaChainItemsBackups.Where(m => m.MediaTypeID == nMediaTypeID && m.MediaChain.NotificationProfiles.Any(p => p.ProfileID == nUserId && (nNotificationProfileID == null || p.ID == nNotificationProfileID))).ToList();
            }
        }
    }
}
