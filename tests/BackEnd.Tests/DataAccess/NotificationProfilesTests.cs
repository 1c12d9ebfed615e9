using System;
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Profiles;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// A user's notification profile (media chain and time frames) written and read back through
    /// the data manager and MMEADataContext on the MariaDB of 011_EvtariaDatabase/sql/create.sh.
    /// </summary>
    public class NotificationProfilesTests
    {
        static NotificationProfilesTests()
        {
            DataAccessDatabase.Connect();
        }

        /// <summary>
        /// The media types a chain item names are the user's manifests.
        /// </summary>
        static int[] NewManifests(int nUserId, params string[] mediaTypes)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var manifests = mediaTypes.Select(m => new MediaTypesManifest { MediaType = m, ProfileID = nUserId, Options = 0 }).ToList();
                context.MediaTypesManifests.InsertAllOnSubmit(manifests);
                context.SubmitChanges();
                return manifests.Select(m => m.ID).ToArray();
            }
        }

        static NotificationProfile NewProfile(int nUserId, params int[] mediaTypeIds)
        {
            var profile = new NotificationProfile { ProfileID = nUserId, Options = 0, MediaChain = new MediaChain { Options = 0 } };
            int nOrder = 10;
            foreach (int nMediaTypeId in mediaTypeIds)
            {
                profile.MediaChain.MediaChainItems.Add(new MediaChainItem { MediaTypeID = nMediaTypeId, Order = nOrder, Options = 0 });
                nOrder += 10;
            }
            profile.TimeFrameProfile = new TimeFrameProfile { Name = "Office", Description = "", Options = 0, Type = 1 };
            profile.TimeFrameProfile.TimeFramesPerDays.Add(new TimeFramesPerDay { FirstDayIndex = 1, LastDayIndex = 5, TimePerDayBegin = 480, TimePerDayEnd = 1020, Options = 0 });
            return profile;
        }

        [Fact]
        public void ProfileWithChainAndTimeFramesIsStoredAndReadBack()
        {
            int nUserId = DataAccessDatabase.NewId();
            int[] manifests = NewManifests(nUserId, "SMS", "EMAIL");
            NotificationProfilesDataManager.UpdateNotificationProfile(NewProfile(nUserId, manifests[1], manifests[0]));

            NotificationProfile stored = NotificationProfilesDataManager.GetNotificationProfiles(nUserId).Single();
            Assert.Equal(new[] { manifests[1], manifests[0] }, stored.MediaChain.MediaChainItems.OrderBy(i => i.Order).Select(i => i.MediaTypeID));
            Assert.Equal("Office", stored.TimeFrameProfile.Name);
            TimeFramesPerDay frame = stored.TimeFrameProfile.TimeFramesPerDays.Single();
            Assert.Equal(480, frame.TimePerDayBegin);
            Assert.Equal(1020, frame.TimePerDayEnd);
            Assert.Empty(NotificationProfilesDataManager.GetNotificationProfiles(DataAccessDatabase.NewId()));
        }

        [Fact]
        public void UpdateReusesStoredItemsRenumbersThemAndDropsTheRest()
        {
            int nUserId = DataAccessDatabase.NewId();
            int[] manifests = NewManifests(nUserId, "SMS", "EMAIL", "VOICE", "PUSH");
            NotificationProfilesDataManager.UpdateNotificationProfile(NewProfile(nUserId, manifests[0], manifests[1], manifests[2]));
            NotificationProfile stored = NotificationProfilesDataManager.GetNotificationProfiles(nUserId).Single();
            int[] storedIds = stored.MediaChain.MediaChainItems.Select(i => i.ID).OrderBy(id => id).ToArray();

            NotificationProfile changed = NewProfile(nUserId, manifests[3], manifests[1]);
            changed.ID = stored.ID;
            changed.TimeFrameProfile.Name = "Night";
            changed.TimeFrameProfile.TimeFramesPerDays.Single().TimePerDayBegin = 1200;
            NotificationProfilesDataManager.UpdateNotificationProfile(changed);

            NotificationProfile updated = NotificationProfilesDataManager.GetNotificationProfiles(nUserId).Single();
            var items = updated.MediaChain.MediaChainItems.OrderBy(i => i.Order).ToList();
            Assert.Equal(new[] { 1, 2 }, items.Select(i => i.Order));
            Assert.Equal(new[] { manifests[3], manifests[1] }, items.Select(i => i.MediaTypeID));
            Assert.Equal(storedIds.Take(2), items.Select(i => i.ID));
            Assert.Equal("Night", updated.TimeFrameProfile.Name);
            Assert.Equal(1200, updated.TimeFrameProfile.TimeFramesPerDays.Single().TimePerDayBegin);
        }

        [Fact]
        public void BackupKeepsOneEntryPerMediaTypeAndMarksAMissingItem()
        {
            int nUserId = DataAccessDatabase.NewId();
            NotificationProfilesDataManager.UpdateNotificationProfile(NewProfile(nUserId, 4));

            NotificationProfilesDataManager.BackupMediaChainItem(nUserId, 4, null);
            NotificationProfilesDataManager.BackupMediaChainItem(nUserId, 4, null);
            NotificationProfilesDataManager.BackupMediaChainItem(nUserId, 9, null);

            MediaChainItemsBackup backup = NotificationProfilesDataManager.GetMediaChainItemsBackup(nUserId, 4, null).Single();
            Assert.Equal(10, backup.Order);
            Assert.Equal(-1, NotificationProfilesDataManager.GetMediaChainItemsBackup(nUserId, 9, null).Single().Order);
        }

        /// <summary>
        /// A contact address the portal adds without an order comes after every manifest, also
        /// when none has an order yet (the users' page reads each manifest's order).
        /// </summary>
        [Fact]
        public void AManifestAddedWithoutAnOrderComesAfterTheOthers()
        {
            int nUserId = DataAccessDatabase.NewId();
            int nId = MediaDataManager.InsertMediaTypesManifest(new MediaTypesManifestInfo { MediaType = "EMAIL", Site = "Work", ProfileId = nUserId }).Value;

            MediaTypesManifest[] manifests = MediaDataManager.GetMediaTypesManifestsByProfile(nUserId, false);
            Assert.NotNull(manifests.Single(m => m.ID == nId).DisplayOrder);
            Assert.Equal(manifests.Max(m => m.DisplayOrder), manifests.Single(m => m.ID == nId).DisplayOrder);
        }

        /// <summary>
        /// A user has a registered smartphone (the dashboard's get-the-app tile) by a contact address
        /// with a device id; a blank one counts as none, as SQL Server's LEN reads it.
        /// </summary>
        [Fact]
        public void ASmartphoneIsRegisteredByAContactAddressWithADeviceId()
        {
            int nUserId = DataAccessDatabase.NewId(), nBlankId = DataAccessDatabase.NewId();
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.ProfileContactAddresses.InsertAllOnSubmit(new[] {
                    new ProfileContactAddress { ProfileID = nUserId, MediaType = "PUSH", Address = "a", DeviceId = "device" },
                    new ProfileContactAddress { ProfileID = nBlankId, MediaType = "PUSH", Address = "b", DeviceId = " " } });
                context.SubmitChanges();
            }
            Assert.True(ProfileDataManager.HasRegisteredSmartphone(nUserId));
            Assert.False(ProfileDataManager.HasRegisteredSmartphone(nBlankId));
        }

        /// <summary>
        /// Saving an empty address removes the contact address, also one without a site.
        /// </summary>
        [Fact]
        public void AnEmptyAddressRemovesAContactAddressWithoutASite()
        {
            int nUserId = DataAccessDatabase.NewId();
            MediaDataManager.UpdateContactAddress(nUserId, "SMS", null, null, "+41790000000");
            MediaDataManager.UpdateContactAddress(nUserId, "SMS", null, null, "");
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                Assert.False(context.ProfileContactAddresses.Any(c => c.ProfileID == nUserId));
            }
        }
    }
}
