using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Configuration;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;

namespace Evtaria.Web.UI {
    /// <summary>
    /// Details page for a single user role; the edit, lookup and member actions are static page
    /// methods invoked from the embedded script, each passing its own permission check to
    /// PerformWebMethodAction.
    /// </summary>
    public class UserRolesDetailsPage : BasePageSlim {
        #region override properties

        public override bool DocumentEdgeModeEnabled {
            get { return true; }
        }

        public override bool HideDefaultHeadline {
            get { return false; }
        }

        #endregion

        #region public properties

        /// <summary>
        /// gets whether an existing role is edited, made available for the embedded javascript file
        /// </summary>
        public bool IsEdit {
            // Any non-empty RoleId switches the page to edit mode, even a value that does not
            // parse, in which case RoleId below is null while IsEdit is still true.
            get { return !string.IsNullOrEmpty(Request.QueryString["RoleId"]); }
        }

        /// <summary>
        /// gets the edit role id, made available for the embedded javascript file
        /// </summary>
        public int? RoleId {
            get { 
                int nRoleId;
                // Yields null when the parameter is missing or not an integer, so the script sees
                // no role id.
                return int.TryParse(Request.QueryString["RoleId"], out nRoleId) ? nRoleId : default(int?); 
            }
        }

        /// <summary>
        /// gets the edit role name, made available for the embedded javascript file
        /// </summary>
        public string RoleName {
            // The name arrives URL-encoded in the query string; returns null when the parameter is
            // missing.
            get { return HttpUtility.UrlDecode(Request.QueryString["RoleName"]); }
        }

        #endregion

        #region protected methods

        protected override PermissionRequirement[] RequiredPermissions {
            get {
                return new PermissionRequirement[]
                {
                    new PermissionRequirement()
                    {
                        // The own and other role listing flags are combined into a single
                        // requirement with global scope.
                        Type = Evtaria.Models.AccessControl.PermissionTypes.ViewRole | Evtaria.Models.AccessControl.PermissionTypes.ViewRole,
                        Scope = RoleManager.ANY_POSITIVE_SCOPE
                    }
                };
            }
        }

        /// <summary>
        /// The licence check runs during init, so an unlicensed installation never reaches load or
        /// any rendering of this page.
        /// </summary>
        protected override void OnPageInit(EventArgs e) {
            LicenseRestrictions licenseRestrictions = LicenseRestrictions.GetLicenseRestrictions();
            // A missing restrictions object is treated the same as a licence without user roles.
            if (licenseRestrictions == null || !licenseRestrictions.IsUserRolesEnabled) {
                throw new UnauthorizedAccessException("User Roles not licensed!");
            }
        }

        protected override void OnPageLoad(object sender, EventArgs e) {
        }

        protected override void OnPagePreRender(EventArgs e) {
        }

        #endregion

        #region web methods

        /// <summary>
        /// method responsible for adding a new member to the role
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="nProfileId"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult AddRoleMember(int nRoleId, int nProfileId) {
            // Adding, removing or moving members, and searching non-members, all require the
            // member update flags with global scope.
            return PerformWebMethodAction(() => {
                return OnAddRoleMember(nRoleId, nProfileId);
            }, PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, ScopeTypes.System);
        }

        /// <summary>
        /// method responsible for providing the text description for a given permission and scope
        /// </summary>
        /// <param name="permission">the permission</param>
        /// <param name="scope">the scope</param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetPermissionText(PermissionTypes permission, ScopeTypes scope) {
            // No permission arguments are passed here, unlike the other page methods.
            return PerformWebMethodAction(() => {
                return RoleManager.GetPermissionText(permission, scope);
            });
        }

        /// <summary>
        /// method responsible for providing the details of a given role
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetRoleDetails(int? nRoleId) {
            return PerformWebMethodAction(() => {
                return OnGetRoleDetails(nRoleId);
            }, PermissionTypes.ViewRole | PermissionTypes.ViewRole, ScopeTypes.System);
        }

        /// <summary>
        /// method responsible for providing the list of users, except the members, of a given role.
        /// </summary>
        /// <param name="nRoleId">the id of the role for which this page function applies.</param>
        /// <param name="strSearch">generic search for the user</param>
        /// <returns>a list of non-members for the current role along wirh thier basic information</returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetRoleNonMembers(int nRoleId, string strSearch) {
            return PerformWebMethodAction(() => {
                return OnGetRoleNonMembers(nRoleId, strSearch);
            }, PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, ScopeTypes.System);
        }
        
        /// <summary>
        /// method responsible for removing the member from a role, requiring him to be assigned to a new role.
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="nProfileId"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult RemoveRoleMember(int nRoleId, int nProfileId) {
            return PerformWebMethodAction(() => {
                return OnRemoveRoleMember(nRoleId, nProfileId);
            }, PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, ScopeTypes.System);
        }

        /// <summary>
        /// method responsible for setting a new role for a given member and removing him from the previous role
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="nProfileId"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SetNewRoleForMember(int nRoleId, int nProfileId, int newRoleId) {
            return PerformWebMethodAction(() => {
                return OnSetNewRoleForMember(nRoleId, nProfileId, newRoleId);
            }, PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, ScopeTypes.System);
        }
        
        /// <summary>
        /// method responsible for updating a role with the specified details
        /// if the role.id is 0, a new role is inserted with the specified details
        /// </summary>
        /// <param name="roleDetails"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult UpdateRoleDetails(RoleDetailsData roleDetails) {
            // Name and description are sent URL-encoded by the script, so they are decoded before
            // validation and storage; the duplicate-name check therefore compares the decoded
            // text.
            roleDetails.Name = HttpUtility.UrlDecode(roleDetails.Name);
            roleDetails.Description = HttpUtility.UrlDecode(roleDetails.Description);

            // A positive ID means an existing role and needs the update permission; zero or
            // negative means a new role and needs the create permission.
            if (roleDetails.ID > 0) {
                return PerformWebMethodAction(() => {
                    return OnUpdateRoleDetails(roleDetails);
                }, PermissionTypes.EditRole | PermissionTypes.EditRole, ScopeTypes.System);
            }
            else {
                return PerformWebMethodAction(() => {
                    return OnInsertRoleDetails(roleDetails);
                }, PermissionTypes.CreateRole, ScopeTypes.System);
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// method responsible for adding a member to a role
        /// </summary>
        /// <param name="nRoleId">the id of the role</param>
        /// <param name="nProfileId">the id of the profile to be added</param>
        /// <returns>the list of the role members</returns>
        internal static PageMethodResult OnAddRoleMember(int nRoleId, int nProfileId) {
            RoleManager.AddRoleMember(nRoleId, nProfileId);

            // Returns the refreshed member list so the caller can redraw it without a second
            // request.
            return new PageMethodResult() {
                Status = PAGE_METHOD_STATUS_OK,
                Result = RoleManager.GetRoleMembers(nRoleId),
                StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_MEMBER_ADD_SUCCESS
            };
        }

        /// <summary>
        /// method responsible for providing the role detail information
        /// </summary>
        /// <returns></returns>
        internal static PageMethodResult OnGetRoleDetails(int? nRoleId) {
            RoleDetailsData roleDetails = RoleManager.GetRoleDetails(nRoleId);

            // Only custom roles are ever editable, whatever permissions the caller holds;
            // membership editing depends on permissions alone.
            roleDetails.CanEdit = roleDetails.IsCustom && ValidatePermission(PermissionTypes.EditRole | PermissionTypes.EditRole, RoleManager.ANY_POSITIVE_SCOPE);
            roleDetails.CanEditMemberships = ValidatePermission(PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, RoleManager.ANY_POSITIVE_SCOPE);

            return new PageMethodResult() {
                Status = PAGE_METHOD_STATUS_OK,
                Result = roleDetails,
                StatusDescription = string.Empty
            };
        }

        /// <summary>
        /// method responsible for providing the list of role non-members.
        /// </summary>
        /// <param name="nRoleId">the id of the role for which the non-member list is requested.</param>
        /// <param name="strSearch">generic search for the user</param>
        /// <returns>a list of non-members for the current role along wirh thier basic information</returns>
        internal static PageMethodResult OnGetRoleNonMembers(int nRoleId, string strSearch) {
            List<UserBasicInfo> roleMembersList = RoleManager.GetRoleNonMembers(nRoleId, strSearch);

            return new PageMethodResult() {
                Status = PAGE_METHOD_STATUS_OK,
                Result = roleMembersList,
                StatusDescription = string.Empty
            };
        }

        /// <summary>
        /// method responsible for inserting a role
        /// </summary>
        /// <param name="roleDetails">the role details</param>
        /// <returns> a PageMethodResult object with:
        /// Status = PAGE_METHOD_STATUS_OK and Result = ROle details containing the user permissions and flags on success
        /// Status = ERROR and Result = an empty object with eventual details in the StateDescription on fail</returns>
        internal static PageMethodResult OnInsertRoleDetails(RoleDetailsData roleDetails) {
            // Exceptions from validation or the insert are logged and turned into an ERROR result,
            // so the script always gets a result object back.
            try {
                PageMethodResult validationMethodResult;
                if (!ValidateRoleDetails(roleDetails, out validationMethodResult)) {
                    return validationMethodResult;
                }

                RoleDetailsData newRoleDetails = RoleManager.InsertRoleDetails(roleDetails);

                // Edit flags are computed again on the stored role so the returned object matches
                // what OnGetRoleDetails would give.
                newRoleDetails.CanEdit = newRoleDetails.IsCustom && ValidatePermission(PermissionTypes.EditRole | PermissionTypes.EditRole, RoleManager.ANY_POSITIVE_SCOPE);
                newRoleDetails.CanEditMemberships = ValidatePermission(PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, RoleManager.ANY_POSITIVE_SCOPE);

                return new PageMethodResult() {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = newRoleDetails,
                    StatusDescription = string.Format(Resources.StringTable.USER_ROLES_DETAILS_INSERT_SUCCESS_FORMAT, roleDetails.Name)
                };
            }
            catch (Exception ex) {
                Logger.LogErrorFormat("Unexpected error while inserting role details. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult() {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_INSERT_ERROR
                };
            }
        }

        /// <summary>
        /// method responsible for removing the role member with eventual setting of the new role.
        /// </summary>
        /// <param name="nRoleId">the id of the role for which this page function applies.</param>
        /// <param name="nProfileId">the id of the profile inside the role</param>
        /// <returns>as a result the list of roles is returned with counts for the widget refresh</returns>
        internal static PageMethodResult OnRemoveRoleMember(int nRoleId, int nProfileId) {
            // Passing no new role asks for a plain removal; a false result means the member needs
            // a new role before they can leave this one.
            if (RoleManager.RemoveRoleMember(nRoleId, nProfileId, default(int?))) {
                return new PageMethodResult() {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = null,
                    StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_MEMBER_REMOVE_SUCCESS
                };
            }

            // On failure the caller receives the roles it could move the member to, with the
            // current role excluded, together with an ERROR status that prompts for a choice.
            IEnumerable<RoleData> availableRoles = RoleManager.GetUserRolesData(true).Where(r => r.ID != nRoleId);
            return new PageMethodResult() {
                Status = "ERROR",
                Result = availableRoles,
                StatusDescription = string.Empty
            };
        }

        /// <summary>
        /// method responsible for removing the role member with eventual setting of the new role.
        /// </summary>
        /// <param name="nRoleId">the id of the role for which this page function applies.</param>
        /// <param name="nProfileId">the id of the profile inside the role</param>
        /// <param name="newRoleId">the id of the new role where the user will be moved to</param>
        /// <returns></returns>
        internal static PageMethodResult OnSetNewRoleForMember(int nRoleId, int nProfileId, int newRoleId) {
            // The return value of the remove call is ignored, so this method always reports
            // success.
            RoleManager.RemoveRoleMember(nRoleId, nProfileId, newRoleId);

            return new PageMethodResult() {
                Status = PAGE_METHOD_STATUS_OK,
                Result = null,
                StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_MEMBER_REMOVE_SUCCESS
            };
        }

        /// <summary>
        /// method responsible for updating a role
        /// </summary>
        /// <param name="roleDetails">the role details</param>
        /// <returns></returns>
        internal static PageMethodResult OnUpdateRoleDetails(RoleDetailsData roleDetails) {
            try {
                PageMethodResult validationMethodResult;
                if (!ValidateRoleDetails(roleDetails, out validationMethodResult)) {
                    return validationMethodResult;
                }


                // Called only after validation has passed, so the name is trimmed, non-empty and
                // unique.
                RoleDetailsData newRoleDetails = RoleManager.UpdateRoleDetails(roleDetails);

                newRoleDetails.CanEdit = newRoleDetails.IsCustom && ValidatePermission(PermissionTypes.EditRole | PermissionTypes.EditRole, RoleManager.ANY_POSITIVE_SCOPE);
                newRoleDetails.CanEditMemberships = ValidatePermission(PermissionTypes.EditRoleMemberships | PermissionTypes.EditRoleMemberships, RoleManager.ANY_POSITIVE_SCOPE);

                return new PageMethodResult() {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = newRoleDetails,
                    StatusDescription = string.Format(Resources.StringTable.USER_ROLES_DETAILS_UPDATE_SUCCESS_FORMAT, roleDetails.Name)
                };
            }
            catch (Exception ex) {
                Logger.LogErrorFormat("Unexpected error while updating role details. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult() {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_UPDATE_ERROR
                };
            }
        }

        /// <summary>
        /// method responsible to validate the provided role details
        /// </summary>
        /// <param name="roleDetails">the details to be validated</param>
        /// <param name="methodResult">the result to be returned in the case of a validation failure</param>
        /// <returns>if the validation succeeds then a true value is returned, otherwise it returns false with the failure message set in the methodResult parameter</returns>
        internal static bool ValidateRoleDetails(RoleDetailsData roleDetails, out PageMethodResult methodResult) {
            // The result starts as ERROR, so every early return below already carries the failure
            // status.
            methodResult = new PageMethodResult() {
                Status = "ERROR",
                Result = null
            };

            // no role details provided (this may happen when user is manipulating the call parameters)
            if (roleDetails == null) {
                Logger.LogError("Error while validating role details. The provided role details object is null.");
                methodResult.StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_VALIDATION_ERROR;
                return false;
            }

            // remove trailing and heading spaces
            if (roleDetails.Name != null) {
                // Trimming changes the caller's object, so the stored name and the success message
                // use the trimmed value.
                roleDetails.Name = roleDetails.Name.Trim();
            }

            // the role name is empty
            if (string.IsNullOrEmpty(roleDetails.Name)) {
                Logger.LogDebug("User role not valid. The role name is empty.");
                methodResult.StatusDescription = Resources.StringTable.USER_ROLES_DETAILS_VALIDATION_EMPTY_NAME;
                return false;
            }

            // another role with the same name already exists
            int? nRoleId = roleDetails.ID > 0 ? roleDetails.ID : default(int?);
            if (RoleManager.RoleNameExists(roleDetails.Name, nRoleId)) {
                Logger.LogDebugFormat("User role not valid. A role with the name '{0}' already exists.", roleDetails.Name);
                methodResult.StatusDescription = string.Format(Resources.StringTable.USER_ROLES_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT, roleDetails.Name);
                return false;
            }

            methodResult.Status = PAGE_METHOD_STATUS_OK;
            methodResult.Result = null;
            return true;
        }

        #endregion
    }
}
