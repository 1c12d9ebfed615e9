/*
 * Fills a tenant selection popup on an entity form and reads the selection back. The static
 * InitTenantSelection overloads work in layers: the outer ones hide the label, row and validator
 * or mark them required, the middle one uses the current identity to decide whether a tenant is
 * required, and the private ones pick the assignable and preselected tenants and decide whether
 * the control is editable. Selected tenant IDs can be read from the control or buffered in the
 * session under a key built from the entity type, and SaveTenants writes them to the data layer.
 * The instance form loads the current user's assignable tenants once, for filling several popups.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.Tenants;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.Security.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;

namespace Evtaria.Web.UI.Tenants
{
    internal class TenantSelectionManager
    {
        /// <summary>
        /// Stays null when there is no current identity, which makes the instance
        /// InitTenantSelection return 0 without touching the popup.
        /// </summary>
        private List<TenantInfo> _TenantsOfUser;

        internal static int InitTenantSelection(int? entityId, EntityTypes entityType, PopupControl popUp, System.Web.UI.WebControls.WebControl label, System.Web.UI.Control tableRow, GroupedFieldValidator validator)
        {
            bool _;
            return InitTenantSelection(entityId, entityType, popUp, label, tableRow, validator, out _);
        }

        internal static int InitTenantSelection(int? entityId, EntityTypes entityType, PopupControl popUp, System.Web.UI.WebControls.WebControl label, System.Web.UI.Control tableRow, GroupedFieldValidator validator, out bool isHidden)
        {
            var result = InitTenantSelection(entityId, entityType, popUp, label, tableRow, out isHidden, out var isRequired);
            // When no tenant is required the validator is hidden, so an empty selection passes.
            if (!isRequired)
                validator.Visible = false;

            return result;
        }

        internal static int InitTenantSelection(int? entityId, EntityTypes entityType, PopupControl popUp, System.Web.UI.WebControls.WebControl label, System.Web.UI.Control tableRow)
        {
            return InitTenantSelection(entityId, entityType, popUp, label, tableRow, out bool _, out bool __);
        }


        internal static int InitTenantSelection(int? entityId, EntityTypes entityType, PopupControl popUp, System.Web.UI.WebControls.WebControl label, System.Web.UI.Control tableRow, out bool isHidden, out bool isRequired)
        {
            var result = InitTenantSelection(entityId, entityType, popUp, out isHidden, out isRequired);
            // A hidden popup takes its label and table row with it.
            if (isHidden)
                label.Visible = tableRow.Visible = popUp.Visible = false;

            // The required flag drives both the watermark prompt and the required CSS class on the
            // label.
            if (isRequired)
            {
                popUp.WatermarkText = popUp.CheckboxesEnabled ? Resources.StringTable.TENANTS_SELECT_ONE_OR_MORE : Resources.StringTable.TENANTS_SELECT_ONE;
                Helper.WebControlHelper.AddCssClass(label, "required");
            }
            else
            {
                popUp.WatermarkText = Resources.StringTable.TENANTS_NO_TENANT;
                Helper.WebControlHelper.RemoveCssClass(label, "required");
            }

            return result;
        }

        /// <summary>
        /// Returns 0, neither hidden nor required, when there is no current user.
        /// </summary>
        internal static int InitTenantSelection(int? entityId, EntityTypes entityType, PopupControl popUp, out bool isHidden, out bool isRequired)
        {
            isRequired = false;
            isHidden = false;

            var userInfo = MMIdentity.Current?.UserInfo;
            if (userInfo == null)
            {
                return 0;
            }

            var isGlobalAdmin = userInfo.IsGlobalAdmin();

            // Non-global administrators must always pick a tenant; global administrators must only
            // for entity types the tenant manager marks as needing one. A null noTenantText is
            // what suppresses the "no tenant" item further down.
            isRequired = !isGlobalAdmin || TenantManager.IsTenantRequiredForEntity(entityType);
            var noTenantText = isRequired ? null : Resources.StringTable.TENANTS_NO_TENANT;

            var checkboxesEnabled = InitTenantSelection(userInfo, entityId, entityType, popUp, noTenantText);
            // The private overload disables the popup whenever the user cannot change the
            // selection; a disabled popup counts as hidden, and a hidden field is never reported
            // as required.
            isHidden = !popUp.Enabled;
            isRequired &= !isHidden;

            return checkboxesEnabled;
        }

        /// <summary>
        /// Returns the number of tenants offered. A non-positive entity ID is treated as a new
        /// entity, so 0 behaves like null.
        /// </summary>
        private static int InitTenantSelection(Models.Profiles.UserInfo user, int? entityId, EntityTypes entityType, PopupControl control, string noTenantItemText = null)
        {
            if (entityId.HasValue && entityId.Value < 1)
            {
                entityId = null;
            }

            var tenants = TenantManager.GetTenantsAssignableByUser(user, out bool hasSingleTenant);

            // With multi-tenancy off, every assignable tenant is shown preselected in a disabled
            // control, so the selection cannot change.
            if (!TenantManager.IsMultiTenancyEnabled)
            {
                var entityTenants = tenants.Select(t => new TenantEntityInfo { EntityType = entityType, TenantID = t.ID }).ToList();
                InitTenantSelection(tenants, entityTenants, entityType, control, noTenantItemText);
                control.Enabled = false;
                return tenants.Count;
            }

            var isGlobalAdmin = user.IsGlobalAdmin();

            var entityTenants1 = entityId.HasValue ? TenantDataManager.GetEntityTenants(entityId.Value, entityType) : null;

            // True exactly when no "no tenant" text was passed, that is, when a tenant is
            // required.
            var addNoTenantOption = noTenantItemText == null;

            // A bitmask test on the entity type value decides whether an "all tenants" entry is
            // offered.
            var addSelectAll = (352256 & (int)entityType) > 0;

            // For an existing entity, tenants it already has but the user cannot assign are
            // appended and flagged ManualSet, so they appear checked but disabled.
            if (!hasSingleTenant && entityTenants1 != null)
            {
                //For tenant admins add tenants of entity if they don't have permission to assign them
                var currentTenants = TenantDataManager.GetTenantsOfEntity(entityId.Value, entityType).Where(t => !tenants.Exists(e => e.ID == t.ID));
                foreach (var t in currentTenants)
                {
                    var te = entityTenants1.FirstOrDefault(e => e.TenantID == t.ID);
                    te.Options |= TenantEntityOptions.ManualSet;
                    tenants.Add(t);
                }
            }

            // For a new entity the preselection is chosen here: the all-tenants marker -1 when
            // that entry is offered; for a global admin the only tenant when a tenant is required,
            // otherwise the first built-in default; for others nothing when a single-choice popup
            // has several tenants, otherwise all of them. Example: a non-admin with tenants {A,B}
            // and a single-choice popup gets no preselection.
            if (!entityId.HasValue)
            {
                List<TenantInfo> filteredTenants;
                if (addSelectAll)
                {
                    filteredTenants = new List<TenantInfo>{new TenantInfo{ ID = -1}};
                }
                else if (isGlobalAdmin)
                {
                    if (addNoTenantOption && tenants.Count == 1)
                        filteredTenants = tenants;
                    else
                        filteredTenants = tenants.Where(t => t.Type == TenantTypes.BuildInDefault).Take(1).ToList();
                }
                else if (!control.CheckboxesEnabled && tenants.Count > 1)
                    filteredTenants = null;
                else
                    filteredTenants = tenants;

                entityTenants1 = filteredTenants?.Select(t => new TenantEntityInfo { EntityType = entityType, TenantID = t.ID }).ToList();
            }

            InitTenantSelection(tenants, entityTenants1, entityType, control, noTenantItemText, addSelectAll);
            // The popup is editable only when there is a real choice, meaning two or more tenants
            // or one tenant plus the "no tenant" item. The entity must also be new or the user
            // must have a single tenant. Example: an existing entity edited by a user with several
            // tenants gives a disabled popup.
            control.Enabled = ((tenants.Count > 1 || (tenants.Count == 1 && !addNoTenantOption))) && (hasSingleTenant || !entityId.HasValue);

            return tenants.Count;
        }

        /// <summary>
        /// Returns the count taken before sorting. Items are appended to whatever the control
        /// already holds, in name order, after the optional all-tenants entry and the optional "no
        /// tenant" entry.
        /// </summary>
        private static int InitTenantSelection(List<TenantInfo> tenants, List<TenantEntityInfo> entityTenants, EntityTypes entityType, PopupControl control, string noTenantItemText = null, bool addSelectAll = false)
        {
            var count = tenants.Count;

            tenants = tenants.OrderBy(t => t.Name).ToList();

            if (control.CheckboxesEnabled && addSelectAll)
            {
                // The all-tenants entry has value -1 and is checked when any existing assignment
                // is marked as an all-tenant assignment.
                control.Items.Add(new TreeListItem(Resources.StringTable.TENANTS_ALL, (-1).ToString(), true)
                {
                    CanCheck = true,
                    IsAllSelector = true,
                    Selected = entityTenants != null && entityTenants.Any(et => et.IsAllTenantEntity)
                });
            }

            if (!control.CheckboxesEnabled && noTenantItemText != null)
            {
                // Only single-choice popups get this item; its empty value fails int parsing in
                // GetSelectedTenantIDs, so choosing it yields no tenant ID.
                control.Items.Add(new TreeListItem(noTenantItemText, "", true)
                {
                    IgnoreSelection = true,
                    Tag = null,
                    CanCheck = true,
                    Enabled = true,
                    Selected = false,
                    CssClass = "popupSelectionControlDropDownItemNoValue"
                });
            }

            foreach (var tenant in tenants)
            {
                // ManualSet assignments are shown disabled, with an entity-type-specific tooltip
                // for AD objects and teams and none for other types.
                var isAssignedToEntity = entityTenants != null && entityTenants.Any(te => te.TenantID == tenant.ID && te.Options.HasFlag(TenantEntityOptions.ManualSet));

                string toolTip;
                if (!isAssignedToEntity)
                {
                    toolTip = null;
                }
                else
                {
                    switch (entityType)
                    {
                        case EntityTypes.ADObject:
                            toolTip = Resources.StringTable.ADGROUP_TENANT_ASSIGNED_TO_SUBUSER;
                            break;

                        case EntityTypes.Team:
                            toolTip = Resources.StringTable.TEAM_TENANT_ASSIGNED_TO_USER;
                            break;

                        default:
                            toolTip = null;
                            break;
                    }
                }

                control.Items.Add(new TreeListItem(tenant.Name, tenant.ID.ToString(), true)
                {
                    Tag = tenant,
                    CanCheck = true,
                    Enabled = !isAssignedToEntity,
                    ToolTip = toolTip,
                    Selected = entityTenants != null && entityTenants.Any(et => et.TenantID == tenant.ID)
                });
            }

            return count;
        }

        /// <summary>
        /// Saves only when the user could edit the popup or the entity is new; otherwise it returns
        /// false without saving, and in the saving case it returns the data layer's result.
        /// </summary>
        internal static bool SaveTenants(int entityId, EntityTypes entityType, PopupControl popUp, bool isNewEntity)
        {
            return (popUp.Enabled || isNewEntity) && TenantDataManager.SetTenantsOfEntity(entityId, entityType, GetSelectedTenantIDs(popUp));
        }

        /// <summary>
        /// Lazily yields each selected item whose value parses as an integer, so the "no tenant"
        /// item is skipped and the all-tenants entry yields -1.
        /// </summary>
        internal static IEnumerable<int> GetSelectedTenantIDs(PopupControl popUp)
        {
            foreach (TreeListItem item in popUp.Items)
            {
                int tenantId;
                if (item.Selected && int.TryParse(item.Value, out tenantId))
                    yield return tenantId;
            }
        }

        /// <summary>
        /// Reads the buffer written by BufferSelectedTenantIDs, whose interpolated key matches this
        /// one; gives null when the session or the buffer is missing.
        /// </summary>
        internal static IEnumerable<int> GetSelectedTenantIDs(HttpSessionState session, EntityTypes entityType)
        {
            if (session != null)
            {
                var selectedValues = session["TenantIDs_" + entityType.ToString()] as int[];
                if (selectedValues != null)
                    return selectedValues;
            }

            return null;
        }

        /// <summary>
        /// A buffered selection takes precedence over the popup's own state.
        /// </summary>
        internal static IEnumerable<int> GetSelectedTenantIDs(HttpSessionState session, PopupControl popUp, EntityTypes entityType)
        {
            if (session != null)
            {
                var selectedValues = session["TenantIDs_" + entityType.ToString()] as int[];
                if (selectedValues != null)
                    return selectedValues;
            }

            return GetSelectedTenantIDs(popUp);
        }

        internal static bool BufferSelectedTenantIDs(HttpSessionState session, PopupControl popUp, EntityTypes entityType)
        {
            // Turned into an array because the session stores an int array and later compares
            // against it.
            var tenantIds = GetSelectedTenantIDs(popUp);
            return BufferSelectedTenantIDs(session, tenantIds.ToArray(), entityType);
        }

        /// <summary>
        /// Stores the new IDs, then reports whether tenants changed against the previous buffer. It
        /// is false when no buffer existed or the new set contains -1, and true when an empty set
        /// gains IDs or any previous ID is dropped. Example: {1,2} then {1} gives true; {1} then
        /// {1,2} gives false.
        /// </summary>
        internal static bool BufferSelectedTenantIDs(HttpSessionState session, int[] tenantIds, EntityTypes entityType)
        {
            if (session == null)
                return false;

            var previousTenantIds = session[$"TenantIDs_{entityType}"] as int[];
            session[$"TenantIDs_{entityType}"] = tenantIds;

            if (previousTenantIds == null)
                return false;

            if (tenantIds.Contains(-1))
                return false; //entity tenants are not changed

            return (!previousTenantIds.Any() && tenantIds.Any()) || previousTenantIds.Any(tid => !tenantIds.Contains(tid));
        }

        /// <summary>
        /// Removes the buffer, so later reads fall back to the popup or to null.
        /// </summary>
        internal static void ClearSelectedTenantIDs(HttpSessionState session, EntityTypes entityType)
        {
            if (session != null)
                session.Remove("TenantIDs_" + entityType.ToString());
        }

        /// <summary>
        /// Loads the current user's assignable tenants once, for every InitTenantSelection call on
        /// this instance.
        /// </summary>
        internal TenantSelectionManager()
        {
            var userInfo = MMIdentity.Current?.UserInfo;
            if (userInfo == null)
                return;

            _TenantsOfUser = TenantManager.GetTenantsAssignableByUser(userInfo);
        }

        /// <summary>
        /// Unlike the static path, this overload reads no permissions and never disables the popup;
        /// the caller supplies existing assignments and the required flag. A second bitmask on the
        /// entity type sets checkbox mode, and because that happens before the watermark is chosen,
        /// the multi-select prompt follows it.
        /// </summary>
        internal int InitTenantSelection(List<TenantEntityInfo> entityTenants, EntityTypes entityType, PopupControl popUp, bool isRequired)
        {
            if (_TenantsOfUser == null)
                return 0;

            var addSelectAll = (352256 & (int)entityType) > 0;

            var noTenantItemText = isRequired ? null : Resources.StringTable.TENANTS_NO_TENANT;

            popUp.CheckboxesEnabled = (352785 & (int)entityType) > 0;
            if (isRequired)
            {
                popUp.WatermarkText = popUp.CheckboxesEnabled ? Resources.StringTable.TENANTS_SELECT_ONE_OR_MORE : Resources.StringTable.TENANTS_SELECT_ONE;
            }
            else
            {
                popUp.WatermarkText = Resources.StringTable.TENANTS_NO_TENANT;
            }

            return InitTenantSelection(_TenantsOfUser, entityTenants, entityType, popUp, noTenantItemText, addSelectAll);
        }
    }
}
