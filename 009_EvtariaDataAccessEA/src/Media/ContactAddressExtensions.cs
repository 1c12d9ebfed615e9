/*
 * Converts contact addresses both ways between the model ContactAddressInfo and the database
 * record ProfileContactAddress. FillProfileContactAddress copies into a record the caller already
 * holds, while ToContactAddress builds a new model object. Both map the same thirteen fields,
 * pairing DeviceType with Device and ProfileId with ProfileID. Options is an int in the record and
 * an enum in the model.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.Media
{
	/// <summary>
	/// Provides methods for converting between contact address data structures and database representations.
	/// </summary>
	public static class ContactAddressExtensions
    {
        /// <summary>
        /// Fills a ProfileContactAddress from a contact address.
        /// </summary>
        /// <param name="contactAddress">contact address</param>
        /// <param name="profileContactAddress">ProfileContactAddress from database</param>
        public static void FillProfileContactAddress(this ContactAddressInfo contactAddress, ProfileContactAddress profileContactAddress)
        {
            // The target record is changed in place and nothing is saved here, so the caller must
            // submit the changes itself.
            profileContactAddress.MediaType = contactAddress.MediaType;
            profileContactAddress.ProfileID = contactAddress.ProfileId;
            profileContactAddress.Site = contactAddress.Site;
            profileContactAddress.Address = contactAddress.Address;
            profileContactAddress.Address2 = contactAddress.Address2;
            profileContactAddress.Device = contactAddress.DeviceType;
            profileContactAddress.DeviceId = contactAddress.DeviceId;
            profileContactAddress.DeviceVersion = contactAddress.DeviceVersion;
            profileContactAddress.DeviceName = contactAddress.DeviceName;
            // The enum is stored as its int value, which ToContactAddress turns back into an enum
            // when reading.
            profileContactAddress.Options = (int)contactAddress.Options;
            profileContactAddress.AppVersion = contactAddress.AppVersion;
            profileContactAddress.Timestamp = contactAddress.Timestamp;
            profileContactAddress.Meta = contactAddress.Meta;
        }

        /// <summary>
        /// A null record throws on the first property read, because there is no null check before
        /// the initializer.
        /// </summary>
        public static ContactAddressInfo ToContactAddress(this ProfileContactAddress profileContactAddress)
        {
            // Options is rebuilt with EnumHelper.ParseToEnum, which is given
            // ContactAddressOptions.None as its default. All other fields are copied as they are.
            return new ContactAddressInfo
            {
                MediaType = profileContactAddress.MediaType,
                ProfileId = profileContactAddress.ProfileID,
                Site = profileContactAddress.Site,
                Address = profileContactAddress.Address,
                Address2 = profileContactAddress.Address2,
                DeviceType = profileContactAddress.Device,
                DeviceId = profileContactAddress.DeviceId,
                DeviceVersion = profileContactAddress.DeviceVersion,
                DeviceName = profileContactAddress.DeviceName,
                Options = EnumHelper.ParseToEnum(profileContactAddress.Options, Evtaria.Models.Profiles.ContactAddressOptions.None),
                AppVersion = profileContactAddress.AppVersion,
                Timestamp = profileContactAddress.Timestamp,
                Meta = profileContactAddress.Meta,
            };
        }
    }
}
