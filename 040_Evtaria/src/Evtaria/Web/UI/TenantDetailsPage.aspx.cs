/*
 * Serves the page that creates or edits one tenant's name and description and manages which
 * entities belong to it. Page_Init sends the user home when multi-tenancy is off; otherwise
 * InitFields loads the tenant named by CurrentID and sets which controls are editable. Postbacks
 * from the action bar arrive in RaisePostBackEvent, which runs either delete or save. Save inserts
 * or updates the tenant through the same static methods the client-side web methods use, then
 * writes the entity-to-tenant assignments changed in the entities control. ValidateTenant is the
 * shared check for both insert and update.
 */
using System;
using Resources;
using System.Data.Common;
using System.Linq;
using System.Security;
using System.Threading;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI;

using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;

namespace Evtaria.Web.UI
{
    public partial class TenantDetailsPage : TabbedBasePage2, IPostBackEventHandler
    {
        /// <summary>
        /// Contains all server side/triggered actions.
        /// </summary>
        public enum ActionBarButtons
        {
            Save,
            RefreshEntities,
            DeleteThis
        }

        /// <summary>
        /// Bitmask tested against the requested EntityTypes value in m_Entities_Selecting; only
        /// when the requested types share no bit with it is hiding the assign control considered.
        /// </summary>
        private const int GeneralSearchEntityTypesMask = 352785;

        /// <summary>
        /// Tenant loaded by InitFields in edit mode, or created by OnSaveClicked on the first save
        /// in create mode; it stays null in create mode until then.
        /// </summary>
        private TenantUIInfo m_Tenant;

        private enum Tabs
        {
            General,
            Entities,
        }

        public override bool DocumentEdgeModeEnabled
        {
            get
            {
                return true;
            }
        }

        public override bool HideDefaultHeadline
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only positive IDs count as a tenant: CurrentID 0 gives null (create mode), while
        /// CurrentID 5 gives 5 (edit mode).
        /// </summary>
        public int? TenantId
        {
            get
            {
                if (CurrentID >= 1)
                    return CurrentID;

                return null;
            }
        }

        public string TenantName
        {
            // Gives an empty string rather than null while no tenant has been loaded.
            get { return m_Tenant?.Name ?? string.Empty; }
        }

        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }

        /// <summary>
        /// Declared to the base page as the permission set this page requires.
        /// </summary>
        protected override PermissionRequirement[] RequiredPermissions
        {
            get
            {
                return PermissionRequirements.EditTenants;
            }
        }

        protected void m_tabHeader_ValidationFailure(object sender, EventArgs e)
        {
        }
        protected void m_tabHeader_NavigatedEvent(object sender, TabHeader.NavigationEventArgs args)
        {
        }

        protected void m_tabHeader_NavigateToEvent(object sender, TabHeader.NavigateToEventArgs args)
        {
        }

        /// <summary>
        /// InitFields runs on every request, postbacks included, so m_Tenant and the control states
        /// are rebuilt before any postback handler uses them.
        /// </summary>
        protected override void Page_Init(object sender, EventArgs e)
        {
            if (!TenantManager.IsMultiTenancyEnabled)
            {
                UrlManager.RedirectToHomePage();
                return;
            }

            InitFields();
        }

        /// <summary>
        /// Because this runs during Init, ASP.NET applies posted text box values afterwards, so on
        /// a postback the user's typed name and description replace the stored ones loaded here.
        /// </summary>
        private void InitFields()
        {
            // Edit right is any positive scope of EditTenants; it gates the text boxes and the
            // entity assignment controls.
            CanEdit = ValidatePermission(PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);

            if (TenantId.HasValue)
            {
                m_Tenant = TenantManager.GetTenantUIInfo(TenantId.Value);
                // An ID that resolves to no tenant shows an error and returns to the tenant list.
                if (m_Tenant == null)
                {
                    HeaderControl.ShowMessage(this, "InitFields", "Tenant not found", "", HeaderTypes.Error);
                    UrlManager.Redirect("~/pages/Tenants.aspx");
                    return;
                }

                // The entities control needs the tenant ID to list and assign entities for this
                // tenant.
                m_Entities.TenantID = m_Tenant.ID;

                this.TextBoxName.Text = m_Tenant.Name;
                this.TextBoxDescription.Text = m_Tenant.Description;

                // Only custom tenants can be deleted, and only by a user who may edit.
                CanDelete = CanEdit && m_Tenant.IsCustom;
                this.TextBoxName.Enabled = CanEdit;
                this.TextBoxDescription.Enabled = CanEdit;

                m_Entities.AssignNewEntityControl.Visible = CanEdit;
                m_Entities.TenantSelectionEditable = CanEdit;

                this.m_tabEntities.Enabled = true;
            }
            else
            {
                CanDelete = false;
                this.TextBoxName.Enabled = CanEdit;
                this.TextBoxDescription.Enabled = CanEdit;

                m_Entities.AssignNewEntityControl.Visible = false;
                m_Entities.TenantSelectionEditable = false;

                this.m_tabEntities.Enabled = false;
            }
        }

        protected override void OnPageLoad(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Edit mode shows the tenant's name as the headline; create mode shows the create-new
            // caption.
            HeadLine = TenantId.HasValue ? m_Tenant.Name : StringTable.TENANT_DETAILS_HEADLINE_CREATE_NEW;
            base.OnPreRender(e);
        }

        #region IPostBackEventHandler Members

        /// <summary>
        /// The argument is the action-bar button's name as a string; it is mapped onto
        /// ActionBarButtons.
        /// </summary>
        public void RaisePostBackEvent(string strButtonId)
        {
            try
            {
                try
                {
                    // An argument that is not an ActionBarButtons name is ignored without any
                    // message.
                    if (!EnumTryParse<ActionBarButtons>(strButtonId, out var elementId))
                    {
                        return;
                    }

                    // Delete is handled before Page.Validate, so the "ValidateDetails" validators
                    // do not run for a delete.
                    if (elementId == ActionBarButtons.DeleteThis)
                    {
                        OnDeleteThisClicked();
                        return;
                    }

                    Page.Validate("ValidateDetails");

                    switch (elementId)
                    {
                        case ActionBarButtons.Save:
                            OnSaveClicked();
                            break;
                    }
                }
                catch (DbException dbE)
                {
                    // Database errors are wrapped as DatabaseGeneric so the outer handler logs
                    // them and shows a message.
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, dbE);
                }
                catch (SecurityException)
                {
                    // The outer handler only catches WebUIException, so a SecurityException leaves
                    // this method and reaches the caller unchanged.
                    throw;
                }
                catch (WebUIException)
                {
                    // Rethrown so the outer handler logs and shows it without wrapping it a second
                    // time.
                    throw;
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception e)
                {
                    // Any other exception is wrapped as NoSpecific. A ThreadAbortException, caught
                    // just above, is neither wrapped nor logged, and the runtime raises it again
                    // after its empty handler.
                    throw new WebUIException(WebUIException.MMErrors.NoSpecific, e);
                }
            }
            catch (WebUIException ex)
            {
                // Format placeholders are reversed on purpose: {1} is the button ID and {0} the
                // formatted exception.
                Logger.LogErrorFormat("Unexpected error while handling postback event for button with ID '{1}'. Exception: {0}", Logger.FormatExceptionLogString(ex), strButtonId);
                HeaderControl.ShowMessage(this.Page, "SHWarning", ex.Message, "", HeaderTypes.Error);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Saves the tenant first and then the entity assignments, so a failed entity check leaves
        /// the tenant itself already saved.
        /// </summary>
        private void OnSaveClicked()
        {
            // Create mode: the tenant object is built here, recording the current identity as its
            // creator.
            if (m_Tenant == null)
                m_Tenant = new TenantUIInfo { CreatedBy = MMIdentity.ID };

            var oldName = m_Tenant.Name;
            m_Tenant.Name = this.TextBoxName.Text;
            m_Tenant.Description = this.TextBoxDescription.Text;

            // A tenant ID below 1 means it has not been stored yet, so it is inserted; otherwise
            // it is updated.
            PageMethodResult res = (m_Tenant.ID < 1) ?
                OnInsertTenant(m_Tenant) :
                OnUpdateTenant(m_Tenant);

            if (res.Status != PAGE_METHOD_STATUS_OK)
            {
                // On failure the previous name is put back, so the headline in OnPreRender does
                // not show a name that was never saved.
                m_Tenant.Name = oldName;
                HeaderControl.ShowMessage(this, "OnSaveClicked", res.StatusDescription, "", HeaderTypes.Error);
                return;
            }

            // Stores the tenant's ID as the page's current ID, so the InitFields call at the end
            // reloads this tenant in edit mode.
            CurrentID = m_Tenant.ID;

            var changedEntities = m_Entities.GetChangedTenantEntities();
            if (changedEntities != null)
            {
                var entities = EntityDataManager.GetEntities(changedEntities.Select(te => te.EntityUniqueId).ToArray());

                #region Check required tenants
                // A first pass validates every changed entity before anything is written, so one
                // invalid selection aborts the save without changing any entity's tenants.
                foreach (var entity in entities)
                {
                    var te   = changedEntities.FirstOrDefault(changedTe => changedTe.EntityUniqueId == entity.UniqueID);
                    if (te != null && !TenantManager.ValidateTenantSelection(entity, te.TenantIds, out var msg))
                    {
                        HeaderControl.ShowMessage(this, "OnSaveClicked", msg, "", HeaderTypes.Error);
                        return;
                    }
                }
                #endregion

                #region Save changes
                // The second pass writes the tenant list of each changed entity, keyed by the
                // entity's ID and type.
                foreach (var entity in entities)
                {
                    var te = changedEntities.FirstOrDefault(changedTe => changedTe.EntityUniqueId == entity.UniqueID);
                    if (te != null)
                        TenantDataManager.SetTenantsOfEntity(entity.ID.Value, entity.Type, te.TenantIds);
                }
                #endregion
            }

            HeaderControl.ShowMessage(this, "OnSaveClicked", res.StatusDescription, "", HeaderTypes.OK);
            InitFields();
            // The pending changes are cleared only after a full success, so a later save does not
            // apply them again.
            m_Entities.ClearChangedTenantEntities();
        }

        /// <summary>
        /// Does nothing in create mode; a successful delete shows a confirmation and returns to the
        /// tenant list.
        /// </summary>
        private void OnDeleteThisClicked()
        {
            if (!TenantId.HasValue)
                return;

            if (!TenantManager.DeleteTenants(new[] { TenantId.Value }))
            {
                HeaderControl.ShowMessage(this.Page, "OnDeleteThisClicked", UserMessages.ERROR_DELETE_TENANT, "", HeaderTypes.Error);
                return;
            }
            
            HeaderControl.ShowMessage(this.Page, "OnDeleteThisClicked", UserMessages.OK_DELETED_TENANT, "", HeaderTypes.OK);
            UrlManager.Redirect("Tenants.aspx");
        }

        /// <summary>
        /// The true argument enables session state for the call, and UseHttpGet = false limits it
        /// to POST; the work runs through PerformWebMethodAction together with the EditTenants
        /// permission and any-positive-scope requirement.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetAvailableEntities(int tenantId, EntityTypes entityTypes, ConfigurationTypes[] configTypes, string search)
        {
            return PerformWebMethodAction(() => OnGetAvailableEntities(tenantId, entityTypes, configTypes, search), PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        /// <summary>
        /// Called from script to assign one entity to a tenant, with the same permission wrapping
        /// as the other web methods.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult AssignEntity(int tenantId, int entityId, EntityTypes entityType)
        {
            return PerformWebMethodAction(() => OnAssignEntity(tenantId, entityId, entityType), PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        internal static PageMethodResult OnGetAvailableEntities(int tenantId, EntityTypes entityTypes, ConfigurationTypes[] configTypes, string search)
        {
            return new PageMethodResult(PageMethodStatusTypes.OK)
            {
                Result = TenantManager.GetAvailableTenantEntities(tenantId, entityTypes, configTypes, search, 10)
            };
        }

        internal static PageMethodResult OnAssignEntity(int tenantId, int entityId, EntityTypes entityType)
        {
            TenantDataManager.AssignTenantEntity(tenantId, entityId, entityType);

            return new PageMethodResult(PageMethodStatusTypes.OK);
        }

        /// <summary>
        /// Called from script to load one tenant together with its CanEdit flag.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetTenant(int? nTenantId)
        {
            return PerformWebMethodAction(() => OnGetTenant(nTenantId), PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        /// <summary>
        /// Decodes the name and description before validation, then chooses the operation by ID: 0
        /// inserts, and 12 updates tenant 12.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult UpdateTenant(TenantUIInfo tenant)
        {
            // HttpUtility.UrlDecode is used, because technically the parameter is url encoded
            tenant.Name = HttpUtility.UrlDecode(tenant.Name);
            tenant.Description = HttpUtility.UrlDecode(tenant.Description);

            return tenant.ID > 0 ? // Update tenant
                PerformWebMethodAction(() => OnUpdateTenant(tenant), PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE)
                : // Insert tenant
                PerformWebMethodAction(() => OnInsertTenant(tenant), PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
        }

        /// <summary>
        /// Here CanEdit requires both a custom tenant and the edit permission, unlike the
        /// page-level CanEdit, which needs only the permission.
        /// </summary>
        internal static PageMethodResult OnGetTenant(int? nTenantId)
        {
            var tenant = TenantManager.GetTenantUIInfo(nTenantId);
            tenant.CanEdit = tenant.IsCustom && ValidatePermission(PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);

            return new PageMethodResult
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = tenant,
                StatusDescription = string.Empty
            };
        }

        /// <summary>
        /// Every exception is caught and turned into an "ERROR" result with a localized message, so
        /// callers such as OnSaveClicked only need to check Status.
        /// </summary>
        internal static PageMethodResult OnInsertTenant(TenantUIInfo tenant)
        {
            try
            {
                if (!ValidateTenant(tenant, out PageMethodResult methodResult))
                {
                    return methodResult;
                }

                var tenantResult = TenantManager.InsertTenant(tenant);
                // CanEdit on the returned tenant follows the same rule as OnGetTenant: a custom
                // tenant and the edit permission.
                tenantResult.CanEdit = tenantResult.IsCustom && ValidatePermission(PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = tenantResult,
                    StatusDescription = string.Format(StringTable.TENANT_DETAILS_INSERT_SUCCESS_FORMAT, tenant.Name)
                };
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while inserting tenant details. Exception: {0}", Logger.FormatExceptionLogString(e));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.TENANT_DETAILS_INSERT_ERROR
                };
            }
        }

        /// <summary>
        /// Mirrors OnInsertTenant but calls the update; on success the message is formatted with
        /// the tenant's trimmed name.
        /// </summary>
        internal static PageMethodResult OnUpdateTenant(TenantUIInfo tenant)
        {
            try
            {
                if (!ValidateTenant(tenant, out PageMethodResult methodResult))
                {
                    return methodResult;
                }

                var tenantResult = TenantManager.UpdateTenant(tenant);
                tenantResult.CanEdit = tenantResult.IsCustom && ValidatePermission(PermissionTypes.EditTenants, RoleManager.ANY_POSITIVE_SCOPE);
                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = tenantResult,
                    StatusDescription = string.Format(StringTable.TENANT_DETAILS_UPDATE_SUCCESS_FORMAT, tenant.Name)
                };
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while updating tenant details. Exception: {0}", Logger.FormatExceptionLogString(e));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.TENANT_DETAILS_UPDATE_ERROR
                };
            }
        }

        /// <summary>
        /// The result starts as "ERROR", so each failing check only sets its message; on success
        /// Status becomes OK and Result stays null.
        /// </summary>
        internal static bool ValidateTenant(TenantUIInfo tenant, out PageMethodResult methodResult)
        {
            methodResult = new PageMethodResult
            {
                Status = "ERROR",
                Result = null
            };

            if (tenant is null)
            {
                Logger.LogError("Error while validating tenant details. The provided tenant details object is null.");
                methodResult.StatusDescription = StringTable.TENANT_DETAILS_VALIDATION_ERROR;
                return false;
            }

            // Trimming changes the caller's object, so the trimmed name is both checked and saved:
            // "  Sales  " is stored as "Sales", and "   " becomes empty and fails the next check.
            if (tenant.Name != null) 
            { 
                tenant.Name = tenant.Name.Trim(); 
            }
            if (string.IsNullOrEmpty(tenant.Name))
            {
                Logger.LogDebug("Tenant not valid. The tenant name is empty.");
                methodResult.StatusDescription = StringTable.TENANT_DETAILS_VALIDATION_EMPTY_NAME;
                return false;
            }

            // An update passes its own ID so the tenant's current name does not count as a
            // duplicate; an insert (ID 0) passes null and checks all tenants.
            if (TenantManager.TenantNameExists(tenant.Name, tenant.ID > 0 ? tenant.ID : (int?)null))
            {
                Logger.LogDebugFormat("Tenant not valid. An tenant with the name '{0}' already exists.", tenant.Name);
                methodResult.StatusDescription = string.Format(StringTable.TENANT_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT, tenant.Name);
                return false;
            }

            methodResult.Status = PAGE_METHOD_STATUS_OK;
            methodResult.Result = null;
            return true;
        }

        /// <summary>
        /// Supplies one page of entities and the total count to the entities control; in create
        /// mode the arguments are left untouched.
        /// </summary>
        protected void m_Entities_Selecting(object sender, TenantEntitiesSelectingEventArgs args)
        {
            if (TenantId.HasValue)
            {
                args.Entities = TenantManager.GetTenantEntityUIInfos(TenantId.Value,
                    args.EntityTypes, args.ConfigurationTypes, args.Search, args.StartRowIndex, args.MaximumRows);
                args.TotalCount = TenantManager.GetTenantEntitiesCount(TenantId.Value, args.EntityTypes, args.ConfigurationTypes, args.Search);

                // With an empty result page, the assign control is hidden only when entity types
                // are given and share no bit with the mask, a tenant is required for all of them,
                // and no entity of those types is left to assign.
                if (m_Entities.AssignNewEntityControl != null && !args.Entities.Any())
                {
                    if (args.EntityTypes.HasValue && (GeneralSearchEntityTypesMask & (int)args.EntityTypes.Value) == 0)
                    {
                        if (TenantManager.IsTenantRequiredForAllEntityTypes(args.EntityTypes.Value, args.ConfigurationTypes))
                        {
                            if (!TenantManager.AnyAvailableTenantEntities(TenantId.Value, args.EntityTypes, args.ConfigurationTypes, null))
                                m_Entities.AssignNewEntityControl.Visible = false;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
