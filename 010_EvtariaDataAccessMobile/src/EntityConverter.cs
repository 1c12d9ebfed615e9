/*
 * Converts data-layer entity records into the mobile models and maps their ids. Password-reset
 * entities are identified on mobile by their UniqueID with bit 29 set, and the Encode/Decode pair
 * adds and strips that bit. ToUserProfile, ToMobileEntityId and ToMobileEntity each apply this
 * re-keying to PasswordForgotten and UserPasswordForgotten, and pass other entities' ids through
 * unchanged.
 */
using System.Collections.Generic;

using Evtaria.Common.Conversion;
using Evtaria.Models;
using Evtaria.Models.Mobile;
using Evtaria.Models.Mobile.Profiles;

using EADatabase = Evtaria.DataAccess.EA.Database;
using EADefinitions = Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.DataAccess.Mobile
{
    public static class EntityConverter
    {
        /// <summary>
        /// Bit 29 (value 536870912) marks an id as an encoded UniqueID. It lies below the sign bit,
        /// so encoding a non-negative id keeps it non-negative.
        /// </summary>
        private const int EntityUniqueIdMarkerBit = (1 << 29);

        /// <summary>
        /// Sets the marker bit, so 5 becomes 536870917. Returns false, leaving encodedId equal to
        /// the input, when the bit is already set, because the result could not then be told apart
        /// from an encoded id.
        /// </summary>
        public static bool EncodeEntityUniqueId(int entityId, out int encodedId)
        {
            encodedId = entityId;

            if ((entityId & EntityUniqueIdMarkerBit) == EntityUniqueIdMarkerBit) return false;

            encodedId = entityId | EntityUniqueIdMarkerBit;

            return true;
        }

        /// <summary>
        /// Nullable wrapper: null maps to null, and an id that already carries the marker bit
        /// throws ApplicationException rather than returning false.
        /// </summary>
        public static int? EncodeEntityUniqueId(int? entityId)
        {
            if (!entityId.HasValue) return null;

            if (!EncodeEntityUniqueId(entityId.Value, out var encoded))
            {
                throw new System.ApplicationException(string.Format("Could not encode entity id {0}.", entityId));
            }

            return encoded;
        }

        /// <summary>
        /// Inverse of EncodeEntityUniqueId: 536870917 yields 5. Ids without the marker bit return
        /// false and come back unchanged.
        /// </summary>
        public static bool DecodeEntityUniqueId(int encodedId, out int entityId)
        {
            entityId = encodedId;

            if ((encodedId & EntityUniqueIdMarkerBit) == 0) return false;

            entityId = encodedId & ~EntityUniqueIdMarkerBit;

            return true;
        }

        /// <summary>
        /// Maps each input id to its decoded value, or to null when it lacks the marker bit, so
        /// callers can tell plain entity ids from encoded UniqueIDs. A repeated id overwrites its
        /// own key with the same value.
        /// </summary>
        public static Dictionary<int, int?> DecodeEntityUniqueIds(IEnumerable<int> encodedIds)
        {
            var decoded = new Dictionary<int, int?>();

            foreach (var id in encodedIds)
            {
                if (DecodeEntityUniqueId(id, out var entityId))
                {
                    decoded[id] = entityId;
                }
                else
                {
                    decoded[id] = null;
                }
            }

            return decoded;
        }

        /// <summary>
        /// The profile ID is the plain entity ID, except for the two password-reset types, which
        /// use the encoded UniqueID. Both ID and UniqueID are required even though UniqueID is read
        /// only for those types. DisplayName wins over Name unless it is blank, and the timezone is
        /// always UTC.
        /// </summary>
        public static UserProfile ToUserProfile(Evtaria.Models.Entity entity)
        {
            if (entity?.ID == null || entity.UniqueID == null)
                throw new System.ArgumentNullException(nameof(entity), "entity must not be null and must have a valid ID and UniqueID");

            int id = entity.ID.Value;

            switch (entity.Type)
            {
                // Both password-reset types are re-keyed here, as in ToMobileEntityId.
                case EADefinitions.EntityTypes.PasswordForgotten:
                case EADefinitions.EntityTypes.UserPasswordForgotten:
                    if (!EncodeEntityUniqueId(entity.UniqueID.Value, out id))
                    {
                        throw new System.ApplicationException(string.Format("Could not encode entity id {0}.", entity.UniqueID.Value));
                    }
                    break;
            }

            return new UserProfile
            {
                ID = id,
                Name = string.IsNullOrWhiteSpace(entity.DisplayName) ? entity.Name : entity.DisplayName,
                TimezoneAbbreviation = "UTC"
            };
        }

        public static int? ToMobileEntityId(EADatabase.Entity entity)
        {
            if (entity == null) return null;

            return ToMobileEntityId(entity.EntityType, entity.ID, entity.EntityID);
        }

        /// <summary>
        /// The raw numeric type is parsed with EnumHelper.ParseToEnum, which is given the enum's
        /// default value, and the typed overload then applies the id rules.
        /// </summary>
        public static int? ToMobileEntityId(int? type, int? uniqueId, int? entityId)
        {
            return ToMobileEntityId(EnumHelper.ParseToEnum(type, default(EADefinitions.EntityTypes)), uniqueId, entityId);
        }

        /// <summary>
        /// Password-reset types return the encoded uniqueId (null when uniqueId is null). All other
        /// types return entityId as given.
        /// </summary>
        public static int? ToMobileEntityId(EADefinitions.EntityTypes type, int? uniqueId, int? entityId)
        {
            switch (type)
            {
                case Common.Definitions.EnterpriseAlert.EntityTypes.PasswordForgotten:
                case Common.Definitions.EnterpriseAlert.EntityTypes.UserPasswordForgotten:
                    return EncodeEntityUniqueId(uniqueId);
            }

            return entityId;
        }

        /// <summary>
        /// Both password-reset types collapse into the single mobile PasswordForgotten. Other types
        /// are converted by their numeric value through EnumHelper.ConvertEnum.
        /// </summary>
        public static EntityTypes ToMobileEntityType(EADefinitions.EntityTypes type)
        {
            switch (type)
            {
                case Common.Definitions.EnterpriseAlert.EntityTypes.PasswordForgotten:
                case Common.Definitions.EnterpriseAlert.EntityTypes.UserPasswordForgotten:
                    return EntityTypes.PasswordForgotten;
            }

            return EnumHelper.ConvertEnum((int)type, default(EntityTypes));
        }

        public static Evtaria.Models.Mobile.Entity ToMobileEntity(Evtaria.Models.Entity entity)
        {
            if (entity == null) return null;

            return ToMobileEntity(entity.Type, entity.UniqueID, entity.ID, entity.Name, entity.DisplayName);
        }

        public static Evtaria.Models.Mobile.Entity ToMobileEntity(int? type, int? uniqueId, int? entityId, string name, string display)
        {
            return ToMobileEntity(EnumHelper.ParseToEnum(type, default(EADefinitions.EntityTypes)), uniqueId, entityId, name, display);
        }

        /// <summary>
        /// Id and Type come from the helpers above, so a password-reset entity gets an encoded Id
        /// and the mobile password-reset type.
        /// </summary>
        public static Evtaria.Models.Mobile.Entity ToMobileEntity(EADefinitions.EntityTypes type, int? uniqueId, int? entityId, string name, string display)
        {
            return new Evtaria.Models.Mobile.Entity
            {
                Id = ToMobileEntityId(type, uniqueId, entityId),
                Type = ToMobileEntityType(type),
                Name = name,
                DisplayName = display
            };
        }
    }
}
