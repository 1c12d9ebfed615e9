using System;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using EAPortal.Data;
using static EAPortal.Data.MMEA;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.AccessControl;
using System.Data.SqlClient;
using EAPortal;
using Evtaria.Web;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Web.Security;
using Evtaria.Web.UI;
using Evtaria.Web.UI.EnterpriseAlert;

namespace Evtaria.Web.Security.EnterpriseAlert
{
    #region MM-User

    /// <summary>
    /// Kept for older callers. Contact addresses now come from ContactAddresses or the profile row.
    /// </summary>
    [Obsolete("Don't use this anymore")]
    public class MMUser : RoleUser
    {
        /// <summary>
        /// -1 means not loaded yet; a real user id is never negative.
        /// </summary>
        private int m_nID = -1;

        private int m_nIDRole = -1;

        private string m_strDepartment = "";
        private string m_strFullName = "";
        private string m_strCostCenter = "";
        private string m_strDescription = "";
        private bool m_bIsActive = false;
        private string m_strDistName = "";
        private bool m_bHasPassword = false;
        private string m_strAdrMobile = "";
        private string m_strAdrEmail = "";
        private string m_strAdrSIP = "";
        private string m_strAdrPager = "";
        private string m_strAdrPhone = "";
        private string m_strAdrFax = "";

        private string m_strRoleName = "";

        private string[] m_arrayInterfaces = new String[0];

        private string[] m_arrayAccessRights = new String[0];

        private string[] m_arrayMediaChain = new String[0];

        private string m_strSipService = "";
        private ADSyncItems? m_syncedItems;


        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        public int IDRole
        {
            get { return m_nIDRole; }
            set { m_nIDRole = value; }
        }

        public UserStatus UserStatus { get; set; }

        public string Department
        {
            get { return m_strDepartment; }
            set { m_strDepartment = value; }
        }

        public string FullName
        {
            get { return m_strFullName; }
            set { m_strFullName = value; }
        }

        public string CostCenter
        {
            get { return m_strCostCenter; }
            set { m_strCostCenter = value; }
        }

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public bool IsActive
        {
            get { return m_bIsActive; }
            set { m_bIsActive = value; }
        }

        public string DistinguishName
        {
            get { return m_strDistName; }
            set { m_strDistName = value; }
        }

        public bool HasPassword
        {
            get { return m_bHasPassword; }
            set { m_bHasPassword = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead use MMUser.ContactAddresses
        /// </summary>
        public string AddressMobile
        {
            get { return m_strAdrMobile; }
            set { m_strAdrMobile = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead use MMUser.ContactAddresses
        /// </summary>
        public string AddressEmail
        {
            get { return m_strAdrEmail; }
            set { m_strAdrEmail = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// use MMUser.ContactAddresses
        /// </summary>
        public string AddressSIP
        {
            get { return m_strAdrSIP; }
            set { m_strAdrSIP = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// use MMUser.ContactAddresses
        /// </summary>
        public string AddressPager
        {
            get { return m_strAdrPager; }
            set { m_strAdrPager = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// use MMUser.ContactAddresses
        /// </summary>
        public string AddressPhone
        {
            get { return m_strAdrPhone; }
            set { m_strAdrPhone = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// use MMUser.ContactAddresses
        /// </summary>
        public string AddressFax
        {
            get { return m_strAdrFax; }
            set { m_strAdrFax = value; }
        }

        public string RoleName
        {
            get { return m_strRoleName; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// </summary>
        public string[] Interfaces
        {
            get { return m_arrayInterfaces; }
            set { m_arrayInterfaces = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// Backwards compatibilty. These are now stored as user attibutes.
        /// </summary>
        public string[] AccessRights
        {
            get { return m_arrayAccessRights; }
            set { m_arrayAccessRights = value; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// Backwards compatibilty. These are now stored as user attibutes.
        /// </summary>
        public string[] MediaChain
        {
            get { return m_arrayMediaChain; }
            set { m_arrayMediaChain = value; }
        }

        public string SIPService
        {
            get { return m_strSipService; }
            set { m_strSipService = value; }
        }

        public RoleProfilesRow Row { get; set; }

        public SystemRoles SystemRole
        {
            get
            {
                // Falls back to the enum default when there is no row or the cast fails, so
                // reading the role never throws.
                SystemRoles oRes = default(SystemRoles);
                if (Row != null)
                    try
                    {
                        oRes = (SystemRoles)Row.SECURITYLEVEL;
                    }
                    catch { }
                return oRes;
            }
        }

        public ADSyncItems SyncedItems
        {
            get
            {
                // Caches the result on the first read. Later changes to Row are not picked up once
                // the value is cached.
                if (!m_syncedItems.HasValue)
                {
                    // A missing row, a null OPTIONS column or a failed cast all give the default,
                    // which means no sync flags.
                    if (Row == null)
                        m_syncedItems = default(ADSyncItems);
                    else if (Row.IsOPTIONSNull())
                        m_syncedItems = default(ADSyncItems);
                    else
                        try
                        {
                            m_syncedItems = (ADSyncItems)Row.OPTIONS;
                        }
                        catch
                        {
                            m_syncedItems = default(ADSyncItems);
                        }
                }
                return m_syncedItems.Value;
            }
        }

        public bool ADUser
        {
            // A user counts as a directory user when it has a distinguished name. An empty name
            // means a local account.
            get { return !DistinguishName.Equals(""); }
        }


        public MMUser(string strName, string strRoleName, string strPresenceState, int nIDRole) : 
            base(strName, strPresenceState)
        {
            // An empty role name is replaced by a fixed placeholder text; nIDRole is not stored.
            if (strRoleName.Length == 0)
                strRoleName = "Wird nicht mehr verwendet";
            this.m_strRoleName = strRoleName;
        }

        public bool Synched(ADSyncItems syncItem)
        {
            // Local users and an empty request never count as synchronized.
            if (!this.ADUser || syncItem == default(ADSyncItems))
            {
                return false;
            }
            // A directory user with no sync flags stored counts as fully synchronized, so every
            // item is treated as coming from the directory.
            if (this.SyncedItems == default(ADSyncItems))
            {
                return true;
            }
            // All requested flags must be set. For example, asking for two flags when only one is
            // synced returns false.
            return (this.SyncedItems & syncItem) == syncItem;
        }

        /// <summary>
        /// Local users can always edit a field; directory users can only edit fields the sync does
        /// not manage.
        /// </summary>
        public bool CanUpdate(ADSyncItems syncItem)
        {
            if (!this.ADUser)
            {
                return true;
            }
            return !this.Synched(syncItem);
        }

        public ProfileContactAddress[] ContactAddresses { get; set; }
    }

    #endregion
    #region MMRoleProvider

    /// <summary>
    /// Most members throw NotImplementedException; only GetMMUsersInRole and GetAllRoles return
    /// data.
    /// </summary>
    public class RoleProviderEA : RoleProvider, IRoleProvider, Evtaria.Web.Security.IRoleProvider
    {
        #region IRoleProvider

        public Evtaria.Web.UI.EnterpriseAlert.IImageConvertableUser[] GetMMUsersInRole(string strRoleName)
        {
            // The role name is ignored. This returns only the current user, and it fails if no
            // MMPrincipal is on the request.
            return new IImageConvertableUser[] {
                    new Evtaria.Web.Security.EnterpriseAlert.RoleUser(MMIdentity.Current.Name, UserPresenceStates.Online.ToString())};
        }

        public SystemRoles GetSystemRoleByID(int nID)
        {
            throw new NotImplementedException();
        }

        public ShortCutTypes[] GetShortcutsBySystemRole(int nSystemRoleID)
        {
            throw new NotImplementedException();
        }

        public int GetSystemRoleIDByName(string strRoleName)
        {
            throw new NotImplementedException();
        }

        public string GetSystemRoleName(int nRoleID)
        {
            throw new NotImplementedException();
        }

        public bool IsSystemRole(string strRoleName)
        {
            throw new NotImplementedException();
        }

        #endregion

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            throw new NotImplementedException();
        }

        public override string ApplicationName
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public override void CreateRole(string roleName)
        {
            throw new NotImplementedException();
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            throw new NotImplementedException();
        }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            throw new NotImplementedException();
        }

        public override string[] GetAllRoles()
        {
            // The only role reported is Admin.
            return new string[] { SystemRoles.Administrator.ToString() };
        }

        public override string[] GetRolesForUser(string username)
        {
            throw new NotImplementedException();
        }

        public override string[] GetUsersInRole(string roleName)
        {
            throw new NotImplementedException();
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            throw new NotImplementedException();
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            throw new NotImplementedException();
        }

        public override bool RoleExists(string roleName)
        {
            throw new NotImplementedException();
        }
    }

    #endregion
    #region RoleUser

    [Serializable]
    public class RoleUser : IImageConvertableUser
    {
        public int ID { get; set; }

        public string Mobile { get; set; }

        public string Email { get; set; }

        public int ProfStatus { get; set; }

        public string Presence { get; set; }

        public string Name { get; protected set; }

        public string RoleIconBaseName { get; protected set; }

        public UserPresenceStates PresenceState { get; protected set; }


        public RoleUser(string strName, UserPresenceStates presenceState)
        {
            this.Name = strName;
            this.PresenceState = presenceState;
        }

        /// <summary>
        /// Needs the configured membership provider to implement IMembershipProvider, because the
        /// presence string is turned into a state there. Construction fails without it.
        /// </summary>
        public RoleUser(string strName, string strPresenceState)
        {
            this.Name = strName;
            if (!(Membership.Provider is IMembershipProvider))
                throw new Exception("Membership provider is no Enterprise Alert Membership Provider");
            this.PresenceState = (Membership.Provider as IMembershipProvider).GetUserPresenceState(strPresenceState);
        }

        public string GetUserImageUrl(IconSize iconSize)
        {
            // These casts throw InvalidCastException when a different membership provider is
            // configured.
            return ((MembershipProviderEA)Membership.Provider).GetUserImageUrl(this, iconSize, false);
        }

        public string GetUserImageUrl(IconSize iconSize, bool bShadow)
        {
            return ((MembershipProviderEA)Membership.Provider).GetUserImageUrl(this, iconSize, bShadow);
        }

        public string GetUserImageTooltip()
        {
            return ((MembershipProviderEA)Membership.Provider).GetUserImageTooltip(this);
        }

        public System.Web.UI.WebControls.Image GetUserImage(IconSize iconSize)
        {
            return ((IMembershipProvider)Membership.Provider).GetUserImage(this, iconSize, false);
        }

        public System.Web.UI.WebControls.Image GetUserImage(IconSize iconSize, bool bShadow)
        {
            return ((IMembershipProvider)Membership.Provider).GetUserImage(this, iconSize, bShadow);
        }
    }

    #endregion
    #region SecurityPermission

    /// <summary>
    /// Class to provide permission set extensions.
    /// </summary>
    [Serializable]
    [Obsolete("Use RoleManager & PermissionRequirement instead")]
    public class SecurityPermission : ISecurityPermission
    {
        /// <summary>
        /// Starts with no permissions until the constructor sets them.
        /// </summary>
        private Permissions m_Permissions = Permissions.None;

        public Permissions Permissions
        {
            get { return this.m_Permissions; }
        }

        public bool ReadFull
        {
            // Every bit of READFULL must be set, not just one of them.
            get { return ((int)this.m_Permissions & (int)Permissions.Read) == (int)Permissions.Read; }
        }

        public bool ReadOwn
        {
            get { return ((int)this.m_Permissions & (int)Permissions.ReadOwn) == (int)Permissions.ReadOwn; }
        }

        public bool ReadAny
        {
            get { return ReadFull || ReadOwn; }
        }

        /// <summary>
        /// Creates a new object which is used for returning permissions.
        /// </summary>
        /// <param name="permissionSource"></param>
        [Obsolete("Use RoleManager & PermissionRequirement instead")]
        public SecurityPermission(Permissions permissionSource)
        {
            this.m_Permissions = permissionSource;
        }

        /// <summary>
        /// Checks to see whether the specified permission is set.
        /// </summary>
        /// <param name="permissionsToCheck"></param>
        /// <returns></returns>
        public bool IsPermissionSet(Permissions permissionsToCheck)
        {
            Permissions permissionsReallySet = Permissions.None;
            return IsPermissionSet(permissionsToCheck, out permissionsReallySet, false);
        }

        /// <summary>
        /// Checks to see whether the specified permission is set.
        /// </summary>
        /// <param name="permissionsToCheck"></param>
        /// <param name="permissionsReallySet"></param>
        /// <returns>True, if the permissions are correct. False if not.</returns>
        public bool IsPermissionSet(Permissions permissionsToCheck, out Permissions permissionsReallySet)
        {
            return IsPermissionSet(permissionsToCheck, out permissionsReallySet, false);
        }

        /// <summary>
        /// Checks to see whether the specified permission is set.
        /// </summary>
        /// <param name="permissionsToCheck"></param>
        /// <param name="permissionsReallySet"></param>
        /// <param name="bMustHaveAllPermissions">If true, all permissions must match. If false only one permission must match.</param>
        /// <returns>True, if the permissions are correct. False if not.</returns>
        public bool IsPermissionSet(Permissions permissionsToCheck, out Permissions permissionsReallySet, bool bMustHaveAllPermissions)
        {
            int correctPermissions = 0;
            correctPermissions = (int)this.m_Permissions & (int)permissionsToCheck;
            // Holds only the intersection of the checked and the granted bits. For example, with
            // FULLEDIT|READFULL granted, checking READFULL|READOWN gives READFULL.
            permissionsReallySet = (Permissions)Enum.ToObject(typeof(Permissions), correctPermissions);

            // We check if all permssions must be set
            if (bMustHaveAllPermissions)
            {
                // Are they all set?
                if (correctPermissions == (int)permissionsToCheck)
                    return true;
            }
            else
            {
                // we check if any of the permission is set
                if (correctPermissions > 0)
                    return true;
            }

            // Nothing is there...
            permissionsReallySet = Permissions.None;
            return false;
        }

        /// <summary>
        /// Returns a value indicating if one or both of the read permissions are granted.
        /// </summary>
        /// <returns></returns>
        public bool IsReadPermissionGranted()
        {
            // A non-zero intersection with either read flag counts as granted.
            if (((((int)Permissions.Read) | ((int)Permissions.ReadOwn)) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating if the permission for edit all items is granted.
        /// </summary>
        /// <returns></returns>
        public bool IsFullEditPermissionGranted()
        {
            if ((((int)Permissions.Edit) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether a user is allowed to edit an own item.
        /// </summary>
        /// <returns></returns>
        public bool IsEditOwnPermissionGranted()
        {
            if ((((int)Permissions.EditOwn) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether a user is allowed to edit an item.
        /// </summary>
        /// <returns></returns>
        public bool IsEditPermissionGranted()
        {
            if ((((int)Permissions.EditOwn | (int)Permissions.Edit) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether a user is allowed to full-add items.
        /// </summary>
        /// <returns></returns>
        public bool IsFullAddPermissionGranted()
        {
            if ((((int)Permissions.Add) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating if the permission to read own items is granted.
        /// </summary>
        /// <returns></returns>
        public bool IsReadOwnPermissionGranted()
        {
            if ((((int)Permissions.ReadOwn) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether a user is allowed to add own items.
        /// </summary>
        /// <returns></returns>
        public bool IsAddOwnPermissionGranted()
        {
            if ((((int)Permissions.AddOwn) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether a user is allowed to add items.
        /// </summary>
        /// <returns></returns>
        public bool IsAddPermissionGranted()
        {
            if ((((int)Permissions.AddOwn | (int)Permissions.Add) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether a user is allowed to delete items.
        /// </summary>
        /// <returns></returns>
        public bool IsDeletePermissionGranted()
        {
            if ((((int)Permissions.Delete | (int)Permissions.DeleteOwn) & (int)m_Permissions) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Copies all permissions from the existing permissions object. The full (non-own) permissions only.
        /// </summary>
        /// <param name="permissions"></param>
        public void CopyFullPermissions(ref Permissions permissions)
        {
            // Bits are only added and never removed, so the target keeps whatever it already held.
            if (this.IsPermissionSet(Permissions.Edit))
                permissions |= Permissions.Edit;

            if (this.IsPermissionSet(Permissions.Read))
                permissions |= Permissions.Read;

            if (this.IsPermissionSet(Permissions.Add))
                permissions |= Permissions.Add;

            if (this.IsPermissionSet(Permissions.Delete))
                permissions |= Permissions.Delete;
        }

        /// <summary>
        /// Copies all permissions from the existing permissions object. The own permissions only.
        /// </summary>
        /// <param name="permissions"></param>
        public void CopyOwnPermissions(ref Permissions permissions)
        {
            // Copies only the own-item flags; full flags in this object are left out.
            if (this.IsPermissionSet(Permissions.EditOwn))
                permissions |= Permissions.EditOwn;

            if (this.IsPermissionSet(Permissions.ReadOwn))
                permissions |= Permissions.ReadOwn;

            if (this.IsPermissionSet(Permissions.AddOwn))
                permissions |= Permissions.AddOwn;

            if (this.IsPermissionSet(Permissions.DeleteOwn))
                permissions |= Permissions.DeleteOwn;
        }
    }

    #endregion
}
