using System.Runtime.Serialization;

using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Feeds;
using SubscriptionUserStatus = Evtaria.Models.Feeds.SubscriptionUserStatus;

namespace Evtaria.DataAccess.EA.Profiles
{
    /// <summary>
    /// Summary profile containing essential settings of an Enterprise Alert user account
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Private variable containing the displayed name of the profile
        /// </summary>
        private string m_strDisplayName;

        /// <summary>
        /// Gets the internal identifier of the profile.
        /// </summary>
        /// <value>The internal identifier of the profile.</value>
        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the activated information
        /// </summary>
        /// <value>The activated information.</value>
        [DataMember]
        public int? Activated { get; set; }
        /// <summary>
        /// Stored as a nullable int. Only the value 1 reads as true, so null or any other number
        /// reads as false. Note that ToMMPROFILE writes a null Activated as 1.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                if (Activated.HasValue)
                    return Activated.Value == 1;
                else
                    return false;
            }
            set
            {
                // The setter always leaves a value, 1 or 0, so a later ToMMPROFILE no longer
                // applies its default.
                Activated = (value) ? 1 : 0;
            }
        }

        /// <summary>
        /// Gets the name of the profile which equals to its industry standard login name.
        /// </summary>
        /// <value>The name of the profile.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the full name of the profile.
        /// </summary>
        /// <value>The full name of the profile.</value>
        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// Gets the password of the profile.
        /// </summary>
        /// <value>The password of the profile.</value>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Gets a description text of an Enterprise Alert profile
        /// </summary>
        /// <value>The description text of the profile.</value>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets the distinguished service name of a profile.
        /// </summary>
        /// <value>The name of the default service.</value>
        [DataMember]
        public string DefaultService { get; set; }

        /// <summary>
        /// Gets the filter which drives the Enterprise Alert profiles Inbox.
        /// </summary>
        /// <value>The filter which drives the Enterprise Alert profiles Inbox.</value>
        [DataMember]
        public string ReceiveFilter { get; set; }

        /// <summary>
        /// Gets the access rights of an Enterprise Alert profile.
        /// </summary>
        /// <value>The access rights.</value>
        [DataMember]
        public string AccessRights { get; set; }

        /// <summary>
        /// Gets the supported web interfaces of the Enterprise Alert.
        /// </summary>
        /// <value>The supported web interfaces.</value>
        [DataMember]
        public string Interfaces { get; set; }

        /// <summary>
        /// Gets the department of an Enterprise Alert profile.
        /// </summary>
        /// <value>The department of the Enterprise Alert profile.</value>
        [DataMember]
        public string Department { get; set; }

        /// <summary>
        /// Gets the cost center of an Enterprise Alert profile.
        /// </summary>
        /// <value>The cost center of the Enterprise Alert profile.</value>
        [DataMember]
        public string CostCenter { get; set; }

        /// <summary>
        /// Gets the mobile of an Enterprise Alert profile.
        /// </summary>
        /// <value>The mobile of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressMobile { get; set; }

        /// <summary>
        /// Gets the office tel number of an Enterprise Alert profile.
        /// </summary>
        /// <value>The office telephone number of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressVoiceWork { get; set; }

        /// <summary>
        /// Gets the mobile tel number of an Enterprise Alert profile.
        /// </summary>
        /// <value>The mobile telephone number of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressVoiceMobile { get; set; }

        /// <summary>
        /// Gets the home tel number of an Enterprise Alert profile.
        /// </summary>
        /// <value>The home telephone number of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressVoiceHome { get; set; }

        /// <summary>
        /// Gets the smart phone address of an Enterprise Alert profile.
        /// </summary>
        /// <value>The smart phone address of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressSmartPhone { get; set; }

        /// <summary>
        /// Gets the email address of an Enterprise Alert profile.
        /// </summary>
        /// <value>The email address of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressEmail { get; set; }

        /// <summary>
        /// Gets the instant messaging address of an Enterprise Alert profile.
        /// </summary>
        /// <value>The instant messaging address of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressInstantMessaging { get; set; }

        /// <summary>
        /// Gets the fax address of an Enterprise Alert profile.
        /// </summary>
        /// <value>The fax address of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressFax { get; set; }

        /// <summary>
        /// Gets the pager address of an Enterprise Alert profile.
        /// </summary>
        /// <value>The pager address of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressPager { get; set; }

        /// <summary>
        /// Gets the Cisco IP Phone address of an Enterprise Alert profile.
        /// </summary>
        /// <value>The Cisco IP Phone address of the Enterprise Alert profile.</value>
        [DataMember]
        public string AddressCiscoIpPhone { get; set; }

        /// <summary>
        /// Gets the media chain of an Enterprise Alert profile.
        /// </summary>
        /// <value>The media chain of the Enterprise Alert profile.</value>
        [DataMember]
        public string MediaChain { get; set; }

        /// <summary>
        /// Gets the role of an Enterprise Alert profile.
        /// </summary>
        /// <value>The role of the Enterprise Alert profile.</value>
        [DataMember]
        public int? Role { get; set; }

        /// <summary>
        /// Gets the options of an Enterprise Alert profile.
        /// </summary>
        /// <value>The options of the Enterprise Alert profile.</value>
        [DataMember]
        public int? Options { get; set; }

        /// <summary>
        /// Gets the distinguished name of an Enterprise Alert profile.
        /// </summary>
        /// <value>The distinguished name of thee Enterprise Alert profile.</value>
        [DataMember]
        public string DistName { get; set; }

        /// <summary>
        /// Gets the display language of an Enterprise Alert profile.
        /// </summary>
        /// <value>The display language of the Enterprise Alert profile.</value>
        [DataMember]
        public string DisplayLanguage { get; set; }

        /// <summary>
        /// Gets the Active Directory information of the Enterprise Alert profile.
        /// </summary>
        /// <value>The the Active Directory information of the Enterprise Alert profile.</value>
        [DataMember]
        public ActiveDirectoryInfo ADInfo { get; set; }

        /// <summary>
        /// Gets the profile status.
        /// </summary>
        /// <value>The profile status.</value>
        [DataMember]
        public int? Status { get; set; }

        /// <summary>
        /// Profile options
        /// </summary>
        /// <value>The options.</value>
        [DataMember]
        public ProfileOptions ProfileOptions { get; set; }

        /// <summary>
        /// Gets or sets the timezone ID.
        /// </summary>
        /// <value>The timezone ID.</value>
        [DataMember]
        public int? TimezoneID { get; set; }

        /// <summary>
        /// The time zone if passed, e.g. India Standard Time
        /// </summary>
        public string TimezoneIDString { get; set; }

        /// <summary>
        /// Gets the presence string.
        /// </summary>
        /// <value>
        /// The presence string.
        /// </value>
        public string Presence { get; set; }

        /// <summary>
        /// Gets the type of the profile.
        /// </summary>
        /// <value>The type of the profile.</value>
        public ProfileTypes ProfileType
        {
            get
            {
                // Only the subscription role maps to SubscriptionUser. Every other role, including
                // UNKNOWN, reports User.
                if (SystemRole == SystemRoles.SubscriptionUser)
                    return ProfileTypes.SubscriptionUser;
                else
                    return ProfileTypes.User;
            }
        }

        /// <summary>
        /// Gets the system role.
        /// </summary>
        /// <value>The system role.</value>
        public SystemRoles SystemRole
        {
            get
            {
                // The cast does no range check, so a stored number with no named SystemRoles
                // member passes through unchanged.
                if(Role == null)
                    return SystemRoles.Unknown;
                else
                    return (SystemRoles)Role;
            }
        }

        /// <summary>
        /// Gets the name to use.
        /// </summary>
        /// <value>The name to use.</value>
        public string NameToUse
        {
            get
            {
                // Falls back to Name when FullName is null or empty.
                return string.IsNullOrEmpty(FullName) ? Name : FullName;
            }
        }

        /// <summary>
        /// Gets the user status.
        /// </summary>
        /// <value>The user status.</value>
        public UserPresenceStates UserStatus
        {
            get
            {
                // Like SystemRole, an out-of-range stored status is cast through unchanged.
                if (Status == null)
                    return UserPresenceStates.Unknown;
                else
                    return (UserPresenceStates)Status;
            }
        }

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName
        {
            get
            {
                // An explicitly set display name wins even when it is an empty string. Only null
                // falls back to FullName, then to Name.
                if(m_strDisplayName != null)
                    return m_strDisplayName;
                return string.IsNullOrEmpty(FullName) ? Name : FullName;
            }
            set
            {
                m_strDisplayName = value;
            }
        }

        /// <summary>
        /// Filled and written only by the subscription-user conversions. The MMPROFILE conversions
        /// ignore it.
        /// </summary>
        [DataMember]
        public SubscriptionUserStatus SubscriptionUserStatus { get; set; }

        public Profile()
        {
        }

        /// <summary>
        /// Role and Status are stored as their enum numbers. ProfileOptions is set to None, and
        /// every field not passed stays null.
        /// </summary>
        public Profile(int iID, string strProfName, string strFullName, string strMobile, string strPhone, string strEmail, SystemRoles systemRole, UserPresenceStates status, string strPresence)
        {
            ID = iID;
            Name = strProfName;
            FullName = strFullName;
            AddressMobile = strMobile;
            AddressVoiceWork = strPhone;
            AddressEmail = strEmail;
            
            Role = (int)systemRole;
            Status = (int)status;
            Presence = strPresence;

            ProfileOptions = ProfileOptions.None;
        }

        /// <summary>
        /// Loads the active directory info.
        /// </summary>
        public void LoadActiveDirectoryInfo()
        {
            // Overwrites ADInfo with a fresh lookup by ID. The result is not cached between calls.
            ADInfo = ActiveDirectory.ActiveDirectoryDataManager.GetActiveDirectoryInfo(ActiveDirectory.ObjectTypes.Profile, ID);
        }

        /// <summary>
        /// Creates a new instance of a Profile information instance including all profile details based on a database report structure.
        /// </summary>
        /// <param name="dbProfile">The db profile.</param>
        /// <returns>Profile instance containing all profile information.</returns>
        internal static Profile FromMMPROFILE(MMPROFILE dbProfile)
        {
            // Null in, null out, so callers can pass a query result straight through. Password is
            // copied, but PROFSTATUS, PROFACTIVE, DEFAULTSERVICE, RECEIVEFILTER, ACCESSRIGHTS and
            // INTERFACES are not read, so those properties stay null.
            if (dbProfile == null)
                return null;

            return new Profile
                   {
                       ID = dbProfile.ID,
                       Name = dbProfile.PROFNAME,
                       Password = dbProfile.PROFPWD,
                       FullName = dbProfile.ADRNAME,
                       Department = dbProfile.ADRDEPARTMENT,
                       Description = dbProfile.DESCRIPTION,
                       CostCenter = dbProfile.COSTCENTER,
                       AddressMobile = dbProfile.ADRMOBILE,
                       AddressVoiceWork = dbProfile.ADRPHONE,
                       AddressEmail = dbProfile.ADREMAIL,
                       AddressInstantMessaging = dbProfile.ADRSIP,
                       AddressPager = dbProfile.ADRPAGER,
                       AddressFax = dbProfile.ADRFAX,
                       DistName = dbProfile.DISTNAME,
                       Role = dbProfile.SECURITYLEVEL,
                       Options = dbProfile.OPTIONS,
                       MediaChain = dbProfile.MEDIACHAIN,
                       ProfileOptions = dbProfile.ProfileOptions,
                       TimezoneID = dbProfile.TimeZoneID,
                   };
        }

        internal static Profile FromSubscriptionUser(SubscriptionUser dbProfile)
        {
            // Null in, null out. Role is not set, so SystemRole reads UNKNOWN and ProfileType
            // reads User for profiles built here.
            if (dbProfile == null)
                return null;
            return new Profile
            {
                ID = dbProfile.ID,
                Name = dbProfile.UserName,
                FullName = dbProfile.Name,
                Description = dbProfile.Description, 
                AddressMobile = dbProfile.MobileNumber,
                AddressVoiceWork = dbProfile.PhoneNumber,
                AddressEmail = dbProfile.EmailAddress,
                AddressPager = dbProfile.PagerNumber,
                AddressFax = dbProfile.FaxNumber,
                Options = dbProfile.Options,
                MediaChain = dbProfile.MediaChain,
                SubscriptionUserStatus = (SubscriptionUserStatus)(dbProfile.Status ?? 0),
                DisplayLanguage = dbProfile.DisplayLanguage,
            };
        }

        /// <summary>
        /// Updates the MMPROFILE.
        /// </summary>
        /// <param name="dbProfile">The database profile.</param>
        internal void UpdateMMPROFILE(ref MMPROFILE dbProfile)
        {
            // Copies every mapped field, including nulls. Status is the one field only written
            // when it has a value, so a profile with a null Status keeps the stored PROFSTATUS.
            // Password, PROFACTIVE and TimeZoneID are never written here.
            dbProfile.PROFNAME = Name;
            if (Status.HasValue)
                dbProfile.PROFSTATUS = Status;
            dbProfile.ADRNAME = FullName;
            dbProfile.DISTNAME = DistName;
            dbProfile.DESCRIPTION = Description;
            dbProfile.ADRDEPARTMENT = Department;
            dbProfile.COSTCENTER = CostCenter;
            dbProfile.ADRMOBILE = AddressMobile;
            dbProfile.ADRPHONE = AddressVoiceWork;
            dbProfile.ADREMAIL = AddressEmail;
            dbProfile.ADRSIP = AddressInstantMessaging;
            dbProfile.ADRPAGER = AddressPager;
            dbProfile.ADRFAX = AddressFax;
            dbProfile.SECURITYLEVEL = Role;
            dbProfile.OPTIONS = Options;
            dbProfile.MEDIACHAIN = MediaChain;
            dbProfile.ProfileOptions = ProfileOptions;
        }

        internal void UpdateSubscriptionUser(ref SubscriptionUser dbProfile)
        {
            dbProfile.UserName = Name;
            dbProfile.Name = FullName;
            dbProfile.Description = Description;
            dbProfile.MobileNumber = AddressMobile;
            dbProfile.PhoneNumber = AddressVoiceWork;
            dbProfile.EmailAddress = AddressEmail;
            dbProfile.PagerNumber = AddressPager;
            dbProfile.FaxNumber = AddressFax;
            dbProfile.Options = Options;
            dbProfile.MediaChain = MediaChain;
            // Unlike UpdateMMPROFILE, the status is always written. An unset
            // SubscriptionUserStatus stores 0.
            dbProfile.Status = (int)SubscriptionUserStatus;
            dbProfile.DisplayLanguage = DisplayLanguage;
        }

        /// <summary>
        /// Creates the default MMPROFILE.
        /// </summary>
        /// <returns>Default user profile.</returns>
        internal static MMPROFILE CreateDefaultMMPROFILE()
        {
            // The same constant that ToMMPROFILE writes into CREDITS, so both creation paths store
            // an identical value.
            const decimal CREDITS_NONSENS = -1;

            // Template for a new account row. Text columns start as empty strings, INTERFACES and
            // ACCESSRIGHTS as "*", the account is active (PROFACTIVE 1), and one session is
            // allowed.
            return new MMPROFILE
                   {
                       PROFNAME = string.Empty,
                       PROFPWD = string.Empty,
                       DESCRIPTION = string.Empty,
                       COSTCENTER = string.Empty,
                       SECURITYLEVEL = 0,
                       PROFACTIVE = 1,
                       PROFSTATUS = 0,
                       DEFAULTSERVICE = "/Internal Remote Manager",
                       VALIDFROM = null,
                       VALIDUNTIL = null,
                       CREDITS = CREDITS_NONSENS,
                       ADRWEB = string.Empty,
                       INTERFACES = "*",
                       ACCESSRIGHTS = "*",
                       NEWINFO = 0,
                       NOTIFICATIONS = 0,
                       PROFMETA = null,
                       XTRANSFORM = null,
                       DEFPRIORITY = 0,
                       MSGTHROUGHPUT = 0,
                       DATATHROUGHPUT = 0,
                       DEVICETYPE = null,
                       ALLOWEDCLIENTS = null,
                       MAXSESSIONS = 1,
                       ADRNAME = string.Empty,
                       ADRDEPARTMENT = string.Empty,
                       ADRMOBILE = string.Empty,
                       ADRPHONE = string.Empty,
                       ADREMAIL = string.Empty,
                       ADRSIP = string.Empty,
                       ADRPAGER = string.Empty,
                       ADRFAX = string.Empty,
                       DISTNAME = string.Empty,
                       OPTIONS = 0,
                       TimeZoneID = null
                   };
        }

        /// <summary>
        /// Converts a Profile data object into a database structured medium.
        /// </summary>
        /// <returns>Instance of an MMPROFILE profile containing profile data information.</returns>
        public MMPROFILE ToMMPROFILE()
        {
            const decimal CREDITS_NONSENS = -1;

            // Builds a new row and leaves its ID unset. Nulls mostly take the same defaults as
            // CreateDefaultMMPROFILE. DEFAULTSERVICE, ADRDEPARTMENT, DISTNAME and PRESENCE are
            // copied as they are and may be null.
            return new MMPROFILE
                                  {
                                      PROFNAME = Name,
                                      PROFPWD = Password ?? string.Empty,
                                      DESCRIPTION = Description ?? string.Empty,
                                      COSTCENTER = CostCenter ?? string.Empty,
                                      SECURITYLEVEL = Role ?? 0,
                                      PROFACTIVE = Activated ?? 1,
                                      PROFSTATUS = Status ?? 0,
                                      DEFAULTSERVICE = DefaultService,
                                      VALIDFROM = null,
                                      VALIDUNTIL = null,
                                      CREDITS = CREDITS_NONSENS,
                                      ADRNAME = FullName ?? Name,
                                      ADRDEPARTMENT = Department,
                                      ADRMOBILE = AddressMobile ?? string.Empty,
                                      ADREMAIL = AddressEmail ?? string.Empty,
                                      ADRWEB = string.Empty,
                                      INTERFACES = Interfaces ?? "*",
                                      ACCESSRIGHTS = AccessRights ?? "*",
                                      NEWINFO = 0,
                                      NOTIFICATIONS = 0,
                                      OPTIONS = Options ?? 0,
                                      PROFMETA = null,
                                      XTRANSFORM = null,
                                      DEFPRIORITY = 0,
                                      MSGTHROUGHPUT = 0,
                                      DATATHROUGHPUT = 0,
                                      DEVICETYPE = null,
                                      ALLOWEDCLIENTS = null,
                                      MAXSESSIONS = 1,
                                      RECEIVEFILTER = ReceiveFilter ?? "B:" + Name,
                                      ADRSIP = AddressInstantMessaging ?? string.Empty,
                                      PRESENCE = Presence,
                                      MEDIACHAIN = MediaChain  ?? string.Empty,
                                      SIPSERVICE = string.Empty,
                                      ADRPAGER = AddressPager ?? string.Empty,
                                      ADRPHONE = AddressVoiceWork ?? string.Empty,
                                      DISTNAME = DistName,
                                      ADRFAX = AddressFax ?? string.Empty,
                                      TimeZoneID =  TimezoneID
                                  };
        }
    }
}
