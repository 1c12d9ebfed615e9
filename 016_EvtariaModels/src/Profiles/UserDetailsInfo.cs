/*
 * Defines user models in three layers: UserBasicInfo with an id and names, UserInfo with profile
 * settings, status, roles, addresses and Active Directory data, and UserRoleInfo, which adds only
 * a stored sync flag. UserInfo derives its synchronization and subscription-user state from
 * ActiveDirectory, EntityType and the Options bit mask instead of storing it. Its constructor
 * fills Addresses, ActiveDirectory and Roles with empty objects so callers can use them at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Evtaria.Common.Definitions;
using Evtaria.Models.PageFrame;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Feeds;
using Evtaria.Models.Common;

namespace Evtaria.Models.Profiles
{
    [Serializable]
    [DataContract()]
    public class UserBasicInfo
    {
        [DataMember()]
        public int Id
        {
            get;
            set;
        }

        [DataMember()]
        public string Name
        {
            get;
            set;
        }

        [DataMember()]
        public string FullName
        {
            get;
            set;
        }

        [DataMember()]
        public string FirstName
        {
            get;
            set;
        }

        [DataMember()]
        public string LastName
        {
            get;
            set;
        }

        /// <summary>
        /// Appends the id in parentheses only when it is positive. Name "admin" with Id 42 gives
        /// "admin (42)", while Id 0 gives just "admin".
        /// </summary>
        public override string ToString()
        {
            return this.Id > 0 ? String.Format("{0} ({1})", this.Name, this.Id) : this.Name;
        }
    }

    [Serializable]
    [DataContract()]
    public class UserInfo : UserBasicInfo
    {
        /// <summary>
        /// The data contract serializer does not run constructors, so after deserialization these
        /// three members are null unless they are present in the data.
        /// </summary>
        public UserInfo()
            : base()
        {
            this.Addresses = new UserAddressInfo();
            this.ActiveDirectory = new ActiveDirectoryInfo();
            this.Roles = new List<RoleBasicInfo>();
        }

        [DataMember()]
        public string Description
        {
            get;
            set;
        }

        [DataMember()]
        public string CostCenter
        {
            get;
            set;
        }

        [DataMember()]
        public string Department
        {
            get;
            set;
        }

        [DataMember()]
        public EntityTypes EntityType
        {
            get;
            set;
        }

        [DataMember()]
        public UserStatus Status
        {
            get;
            set;
        }

        [DataMember()]
        public Evtaria.Common.Definitions.EnterpriseAlert.SubscriptionUserStatus SubscriptionUserStatus
        {
            get;
            set;
        }

        [DataMember()]
        public Boolean IsActive
        {
            get;
            set;
        }

        [DataMember()]
        public Int32? Options
        {
            get;
            set;
        }

        /// <summary>
        /// Counts as synchronized when an ActiveDirectory object exists and has a non-empty Guid or
        /// DistinguishedName.
        /// </summary>
        public Boolean IsSynchronized
        {
            get
            {
                return ActiveDirectory != null && (!String.IsNullOrEmpty(ActiveDirectory.Guid) || !String.IsNullOrEmpty(ActiveDirectory.DistinguishedName));
            }
        }

        /// <summary>
        /// Treats Options as a bit mask: null gives false, otherwise any overlapping bit counts.
        /// For example, Options 6 with an item of value 2 gives 6 &amp; 2 = 2, so true; an item of
        /// value 1 gives 0, so false.
        /// </summary>
        public Boolean IsFieldADSynchronized(ADSyncItems adSyncItem)
        {
            if (this.Options.HasValue)
                return (this.Options.Value & (Int32)adSyncItem) > 0;
            return false;
        }

        [DataMember()]
        public string DisplayLanguage
        {
            get;
            set;
        }

        [DataMember()]
        public ColorThemes? ColorTheme
        {
            get;
            set;
        }

        [DataMember()]
        public string MediaChain
        {
            get;
            set;
        }

        [DataMember()]
        public string TimeZoneID
        {
            get;
            set;
        }

        [DataMember()]
        public List<RoleBasicInfo> Roles
        {
            get;
            set;
        }

        [DataMember()]
        public UserAddressInfo Addresses
        {
            get;
            set;
        }

        [DataMember()]
        public ActiveDirectoryInfo ActiveDirectory
        {
            get;
            set;
        }

        [DataMember()]
        public DeviceTypes DeviceType
        {
            get;
            set;
        }

        public bool IsSubscriptionUser
        {
            get { return EntityType == EntityTypes.SubscriptionUser; }
        }

        /// <summary>
        /// Requires both the SubscriptionUser entity type and Active Directory synchronization as
        /// defined by IsSynchronized.
        /// </summary>
        public bool IsInternalSubscriptionUser
        {
            get { return IsSubscriptionUser && IsSynchronized; }
        }

        /// <summary>
        /// Not a DataMember, so the data contract serializer drops it, and the constructor leaves
        /// it null.
        /// </summary>
        public List<ContactAddressInfo> ContactAddresses
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract()]
    public class UserRoleInfo : UserBasicInfo
    {
        /// <summary>
        /// Stored and serialized as a plain flag, unlike the computed IsSynchronized of UserInfo.
        /// </summary>
        [DataMember()]
        public Boolean IsSynchronized
        {
            get;
            set;
        }
    }
}
