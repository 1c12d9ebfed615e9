/*
 * Runs the user role administration page, following the same action-bar and page-method pattern.
 * Init throws when the license restrictions are missing or do not enable user roles. The New
 * button is shown only when the user can create roles. Page methods are gated on ViewRole,
 * EditRole or CreateRole, and each returns the role list reloaded through GetRoles(true) with
 * per-role allowed actions.
 */
using System.Collections.Generic;
using System.Linq;

using Resources;

using Evtaria.Web.UI;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;

using System.Web.Services;
using System.Web.Script.Services;
using Evtaria.Models.AccessControl;
using System.Web.UI;
using System;

namespace Evtaria.Web.UI
{
    public class UserRolesPage : BasePageSlim
    {

        /// <summary>
        /// These member names are sent to the client script as quoted strings by UpdateActionBar.
        /// </summary>
        public enum ActionBarButtons
        {
            New,
            Copy,
            Delete,
            SelectDefault
        }

        public override bool DocumentEdgeModeEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Hide the default headline of the BasePage
        /// </summary>
        public override bool HideDefaultHeadline
        {
            get { return false; }
        }

        protected override PermissionRequirement[] RequiredPermissions
        {
            // Viewing the page requires ViewRole at any positive scope; the page methods that
            // change roles ask for stronger permissions.
            get { return new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewRole, Scope = RoleManager.ANY_POSITIVE_SCOPE } }; }
        }

        protected List<ActionBarButtons> CurrentButtons { get; set; }

        private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
        {
            SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
        }

        /// <summary>
        /// Appends unless bHideOtherButtons clears first; for example, [New] plus Copy with false
        /// gives [New, Copy].
        /// </summary>
        private void SetActionBar(IEnumerable<ActionBarButtons> buttons, bool bHideOtherButtons)
        {
            if (CurrentButtons == null)
                CurrentButtons = new List<ActionBarButtons>();

            if (bHideOtherButtons)
            {
                CurrentButtons.Clear();
            }

            CurrentButtons.AddRange(buttons);
        }

        private void InitActionBar()
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", ";initActionBar();", true);
        }

        private void UpdateActionBar()
        {
            string sButtons = string.Empty;
            if (CurrentButtons != null)
                sButtons = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());

            // Example: [New] produces ";updateActionBar(['New']);", and a null list produces
            // updateActionBar([]).
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", sButtons), true);
        }

        protected override void OnPageInit(EventArgs e)
        {

            var restrictions = LicenseRestrictions.GetLicenseRestrictions();
            // A null restrictions object counts as unlicensed, and the page throws instead of
            // redirecting.
            if (restrictions == null || !restrictions.IsUserRolesEnabled)
                throw new UnauthorizedAccessException("User Roles not licensed!");

            InitActionBar();
        }


        protected override void OnPageLoad(object sender, EventArgs e)
        {
            // When the user lacks role-creation rights, no button is added and the client receives
            // an empty list.
            if (RoleManager.HasCreateUserRolePermissions(MMIdentity.UserInfo))
                SetActionBar(ActionBarButtons.New, false);
        }

        protected override void OnPagePreRender(EventArgs e)
        {
            UpdateActionBar();
        }

        #region Page Methods

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult Refresh()
        {
            return PerformWebMethodAction(OnRefresh, PermissionTypes.ViewRole, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnRefresh()
        {
            // Forcing a refresh makes the client see changes made by other sessions.
            var list = GetRoles(true);

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = list,
                StatusDescription = string.Empty
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult Delete(int[] roleIds)
        {
            // Deleting needs EditRole, while copying needs CreateRole.
            return PerformWebMethodAction(() => { return OnDelete(roleIds); }, PermissionTypes.EditRole, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnDelete(int[] roleIds)
        {
            // On failure, the current roles are still returned with status ERROR.
            if (!RoleManager.DeleteRoles(roleIds))
            {
                return new PageMethodResult()
                {
                    Status = "ERROR",
                    Result = GetRoles(true),
                    StatusDescription = UserMessages.ERROR_DELETE_USER_ROLES
                };
            }

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = GetRoles(true),
                StatusDescription = string.Format(UserMessages.OK_DATA_DELETED, UserMessages.ENTITY_TEXT_USER_ROLES)
            };
        }



        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult Copy(int[] roleIds)
        {
            return PerformWebMethodAction(() => { return OnCopy(roleIds); }, PermissionTypes.CreateRole, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnCopy(int[] roleIds)
        {
            // The copy result is not checked, so OK is always reported.
            RoleManager.CopyRoles(roleIds);

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = GetRoles(true),
                StatusDescription = string.Format(UserMessages.OK_DATA_COPIED, UserMessages.ENTITY_TEXT_USER_ROLES)
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SetDefault(int roleId)
        {
            return PerformWebMethodAction(() => { return OnSetDefault(roleId); }, PermissionTypes.EditRole, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnSetDefault(int roleId)
        {
            RoleManager.SetDefaultRole(roleId);
            
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = GetRoles(true),
                StatusDescription = UserMessages.OK_SET_DEFAULT_USER_ROLES
            };
        }

        #endregion

        #region Helper Methods

        public static List<RoleData> GetRoles(bool bForceRefresh)
        {
            // bForceRefresh is passed straight to RoleManager; every caller in this class passes
            // true.
            var roles = RoleManager.GetUserRolesData(bForceRefresh);
            
            //fill in all allowed actions
            bool isUserRolesCopyPermitted = BasePageSlim.ValidatePermission(PermissionTypes.CreateRole, RoleManager.ANY_POSITIVE_SCOPE);
            bool isUserRolesDeletePermitted = BasePageSlim.ValidatePermission(PermissionTypes.EditRole, RoleManager.ANY_POSITIVE_SCOPE);

            foreach (var role in roles)
            {
                role.AllowedActions = RoleActions.None;

                if (isUserRolesCopyPermitted)
                {
                    role.AllowedActions |= RoleActions.Copy;
                }

                // Delete and SelectDefault are both granted only for custom, non-default roles and
                // only with EditRole. Example: a user with CreateRole and EditRole gets Copy,
                // Delete and SelectDefault on a custom role, but only Copy on the default role.
                if (role.IsCustom && !role.IsDefaultRole)
                {
                    if (isUserRolesDeletePermitted)
                    {
                        role.AllowedActions |= RoleActions.Delete;
                        role.AllowedActions |= RoleActions.SelectDefault;
                    }
                }
            }
            return roles;
        }
        #endregion
    }
}
