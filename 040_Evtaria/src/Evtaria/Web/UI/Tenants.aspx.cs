/*
 * Runs the tenant administration page: during the page lifecycle it collects action-bar button
 * names and emits client script that initializes and then updates the bar. Static page methods
 * hand a worker to PerformWebMethodAction together with the EditTenants permission and any
 * positive scope, and the workers call TenantManager and wrap the outcome in a PageMethodResult.
 * Delete, copy and set-default return the refreshed tenant list from GetTenants, with allowed
 * actions filled in per tenant, so the client can redraw. Entity-to-tenant edits are kept in
 * session by TenantEntitiesControl and are written out only by SaveEntityAssignements, which then
 * clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

using Evtaria.Web.UI;
using Evtaria.Web.UI.Roles;

using Evtaria.Models;
using Evtaria.Models.AccessControl;

using Resources;

using System.Web.Services;
using System.Web.Script.Services;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Tenants;

using TenantUIInfo = Evtaria.Web.UI.Tenants.TenantUIInfo;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI
{
    public class TenantsPage : BasePageSlim
    {
        /// <summary>
        /// UpdateActionBar sends these member names to the client script as quoted strings, so
        /// renaming a member changes the identifier the script receives.
        /// </summary>
        public enum ActionBarButtons
        {
            New,
            Copy,
            Delete,
            SelectDefault,
            RefreshInconsitencies,
            StartIntegrityCheck,
            RefreshUnassigned,
            SaveEntityAssignements
        }

        protected UpdatePanel UpdatePanelEntities;
        protected TenantEntitiesControl m_Entities;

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
            get { return PermissionRequirements.EditTenants; }
        }

        /// <summary>
        /// The component manager's value is only compared with zero, so any nonzero result shows
        /// the tab.
        /// </summary>
        public bool ShowTabUnassignedEntities
        {
            get { return ComponentManagerProxy.Instance.GetAllowedTenantlessEntityTypes() != 0; }
        }

        /// <summary>
        /// Stays null until the first SetActionBar call and holds only what the current request has
        /// added.
        /// </summary>
        protected List<ActionBarButtons> CurrentButtons { get; set; }

        private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
        {
            SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
        }

        /// <summary>
        /// Appends to the current list unless bHideOtherButtons clears it first; duplicates are
        /// kept. Example: with [New], adding Copy with true gives [Copy], and with false gives
        /// [New, Copy].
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
            // The leading semicolon keeps this call separate from any script emitted before it.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", ";initActionBar();", true);
        }

        private void UpdateActionBar()
        {
            string sButtons = string.Empty;
            if (CurrentButtons != null)
                sButtons = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());

            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", sButtons), true);
        }

        protected override void OnPageInit(EventArgs e)
        {
            // When multi-tenancy is off, the page redirects home and returns before the action bar
            // is initialized.
            if (!TenantManager.IsMultiTenancyEnabled)
            {
                UrlManager.RedirectToHomePage();
                return;
            }

            InitActionBar();
        }


        protected override void OnPageLoad(object sender, EventArgs e)
        {
            // Passing false adds New without dropping buttons that were added earlier.
            SetActionBar(ActionBarButtons.New, false);
        }

        protected override void OnPagePreRender(EventArgs e)
        {
            // PreRender runs after Load and the control event handlers, so the script gets the
            // final button list for the request.
            UpdateActionBar();
        }

        #region Page Methods

        /// <summary>
        /// Session is enabled and GET is refused, so the client must POST.
        /// </summary>
        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult LoadTenants()
        {
            return PerformWebMethodAction(OnLoadTenants, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnLoadTenants()
        {
            var list = GetTenants();

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = list,
                StatusDescription = string.Empty
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult Delete(int[] tenantIds)
        {
            return PerformWebMethodAction(() => { return OnDelete(tenantIds); }, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnDelete(int[] tenantIds)
        {
            // If deletion fails, the current list is still returned with status ERROR so the
            // client shows what remains.
            if (!TenantManager.DeleteTenants(tenantIds))
            {
                return new PageMethodResult()
                {
                    Status = "ERROR",
                    Result = GetTenants(),
                    StatusDescription = UserMessages.ERROR_DELETE_TENANTS
                };
            }

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = GetTenants(),
                StatusDescription = string.Format(UserMessages.OK_DATA_DELETED, UserMessages.ENTITY_TEXT_TENANTS)
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult Copy(int[] tenantIds)
        {
            return PerformWebMethodAction(() => { return OnCopy(tenantIds); }, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnCopy(int[] tenantIds)
        {
            // The copy result is not checked, so this always reports OK.
            TenantManager.CopyTenants(tenantIds);

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = GetTenants(),
                StatusDescription = string.Format(UserMessages.OK_DATA_COPIED, UserMessages.ENTITY_TEXT_TENANTS)
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SetDefault(int tenantId)
        {
            return PerformWebMethodAction(() => { return OnSetDefault(tenantId); }, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnSetDefault(int tenantId)
        {
            TenantManager.SetDefaultTenant(tenantId);
            
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = GetTenants(),
                StatusDescription = UserMessages.OK_SET_DEFAULT_TENANT
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult LoadInconsistencies()
        {
            return PerformWebMethodAction(OnLoadInconsistencies, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnLoadInconsistencies()
        {
            var list = TenantManager.GetTenantInconsistencies();

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = list,
                StatusDescription = string.Empty
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult RecalculateInconsistencies(EntityTypes entityTypes, int entityId)
        {
            return PerformWebMethodAction(() => { return OnRecalculateInconsistencies(entityTypes, entityId); }, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnRecalculateInconsistencies(EntityTypes entityTypes, int entityId)
        {
            // The recalculation covers one entity, but the full inconsistency list is returned
            // afterward.
            TenantManager.RecalculateTenantInconsistencies(entityTypes, entityId);
            var list = TenantManager.GetTenantInconsistencies();

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = list,
                StatusDescription = string.Empty
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult StartIntegrityCheck()
        {
            return PerformWebMethodAction(OnStartIntegrityCheck, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnStartIntegrityCheck()
        {
            // A false result yields the already-running message; the status is OK in both cases.
            bool bStarted = TenantManager.StartIntegrityCheck(-1, null);

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = null,
                StatusDescription = bStarted ? StringTable.TENANTS_INTEGRITY_CHECK_STARTED : StringTable.TENANTS_INTEGRITY_CHECK_ALREADY_RUNNING
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetIntegrityCheckStatus()
        {
            return PerformWebMethodAction(OnGetIntegrityCheckStatus, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnGetIntegrityCheckStatus()
        {
            // The status is built with a date-time manager created for the current user.
            var data = TenantManager.GetIntegrityCheckStatus(DateTimeManager.CreateForUser());

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = data,
                StatusDescription = string.Empty
            };
        }

        [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SaveEntityAssignements()
        {
            return PerformWebMethodAction(OnSaveEntityAssignements, PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnSaveEntityAssignements()
        {
            // If nothing changed, the result is null: no writes happen, but the session is still
            // cleared and success is still reported.
            var entityAssignements = TenantEntitiesControl.GetChangedTenantEntities(HttpContext.Current.Session);

            if(entityAssignements != null)
            {
                // All changed entities are loaded in one call and matched back by UniqueID. Loaded
                // entities with no matching entry are skipped, and the first entry wins when a
                // UniqueID appears twice.
                var entities = Evtaria.DataAccess.EA.EntityDataManager.GetEntities(entityAssignements.Select(te => te.EntityUniqueId).ToArray());
                foreach (var entity in entities)
                {
                    var assignment = entityAssignements.FirstOrDefault(te => te.EntityUniqueId == entity.UniqueID);
                    if (assignment != null)
                    {
                        Evtaria.DataAccess.EA.Tenants.TenantDataManager.SetTenantsOfEntity(entity.ID.Value, entity.Type, assignment.TenantIds);
                    }
                }
            }

            // Clearing after the writes keeps a later save from applying the same changes again.
            TenantEntitiesControl.ClearChangedTenantEntities(HttpContext.Current.Session);

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = null,
                StatusDescription = StringTable.TENANT_SAVE_UNASSIGNED_ENTITIES_SUCCESS
            };

        }


        #endregion

        #region Helper Methods

        /// <summary>
        /// Rebuilds AllowedActions on each tenant from None. Both flags currently check the same
        /// EditTenants permission. Example: for a permitted user, a custom non-default tenant gets
        /// Copy and Delete, while the default tenant gets Copy only.
        /// </summary>
        public static List<TenantUIInfo> GetTenants()
        {
            var tenants = TenantManager.GetTenants();

            bool isUserTenantEditPermitted = BasePageSlim.ValidatePermission(PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
            bool isUserTenantDeletePermitted = BasePageSlim.ValidatePermission(PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);

            foreach(var tenant in tenants)
            {
                tenant.AllowedActions = TenantActions.None;

                if (isUserTenantEditPermitted)
                {
                    tenant.AllowedActions |= TenantActions.Copy;
                }

                if (tenant.IsCustom && !tenant.IsDefault)
                {
                    if (isUserTenantDeletePermitted)
                    {
                        tenant.AllowedActions |= TenantActions.Delete;
                    }
                }
            }

            return tenants;
        }

        protected void m_Entities_Selecting(object sender, TenantEntitiesSelectingEventArgs args)
        {
            // The page of rows and the total count use the same type, configuration and search
            // filters, so the pager's count matches the filtered rows.
            args.Entities = TenantManager.GetUnassignedEntityUIInfos(args.EntityTypes, args.ConfigurationTypes, args.Search, args.StartRowIndex, args.MaximumRows);
            args.TotalCount = TenantManager.GetUnassignedEntitiesCount(args.EntityTypes, args.ConfigurationTypes, args.Search);
        }
        #endregion
    }
}
