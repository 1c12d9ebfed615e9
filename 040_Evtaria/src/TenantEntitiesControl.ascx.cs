/*
 * User control that lists entities in a paged grid, filtered by an entity-type tag and search
 * text, and lets each row's tenant assignments be edited through a popup. Rows are not queried
 * here. The LinqDataSource Selecting handler raises the Selecting event, and the host fills in one
 * page of entities and the total count. Tenant edits in a row popup are raised through
 * TenantEntityChanged. When BufferChangedEntitiesInSession is set, they are also kept in a session
 * list that survives postbacks and is reapplied when rows rebind. When the assign footer is
 * enabled, PreRender emits a startup script creating the client-side manager, and a hidden
 * placeholder row keeps the footer visible when a page has no entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Modules;
using Evtaria.Models.Tenants;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.UI.Controls.PopupSelection;

public class TenantEntitiesControl : System.Web.UI.UserControl
{
    /// <summary>
    /// Describes one tag in the title bar: the entity type and optional configuration types used
    /// for filtering, and the texts shown for search, assign and empty results. TypeName doubles as
    /// the key matched against the selected tag.
    /// </summary>
    class EntityTypeInfo
    {
        public EntityTypes Type { get; set; }
        public ConfigurationTypes[] ConfigurationTypes { get; set; }
        public string TypeName { get; set; }
        public string SearchText { get; set; }
        public string AssignText { get; set; }
        public string TenantEntitiesEmptyText { get; set; }
        public string UnassignedEntitiesEmptyText { get; set; }

        /// <summary>
        /// Names and texts are looked up through EntityManager using only the first configuration
        /// type. For the event-source entry, EventProvider therefore affects filtering but not the
        /// texts.
        /// </summary>
        public static EntityTypeInfo Create(EntityTypes type, string tenantEntitiesEmptyText, string unassignedEmptyText, params ConfigurationTypes[] configtypes)
        {
            return new EntityTypeInfo
            {
                Type = type,
                ConfigurationTypes = configtypes,
                TypeName = EntityManager.EntityTypeToString(type, configtypes == null ? (ConfigurationTypes?)null : configtypes.FirstOrDefault(), true),
                SearchText = EntityManager.GetEntityTypeSearchText(type, configtypes == null ? (ConfigurationTypes?)null : configtypes.FirstOrDefault()),
                AssignText = EntityManager.GetEntityTypeAssignText(type, configtypes == null ? (ConfigurationTypes?)null : configtypes.FirstOrDefault()),
                TenantEntitiesEmptyText = tenantEntitiesEmptyText,
                UnassignedEntitiesEmptyText = unassignedEmptyText
            };
        }

        /// <summary>
        /// The catch-all tag combines the Module and ModuleService flags with the Other
        /// configuration type, and takes its texts straight from the string table instead of
        /// EntityManager.
        /// </summary>
        public static EntityTypeInfo CreateOther()
        {
            return new EntityTypeInfo
            {
                Type = EntityTypes.Module | EntityTypes.ModuleService,
                ConfigurationTypes = new[] { Evtaria.Models.Modules.ConfigurationTypes.Other },
                TypeName = Resources.StringTable.ENTITY_TYPE_OTHER,
                SearchText = Resources.StringTable.SEARCHPANEL_WATERMARK_ENTITIES,
                AssignText = Resources.StringTable.ASSIGN_ENTITY,
                TenantEntitiesEmptyText = Resources.StringTable.TENANT_ENTITIES_NO_OTHER,
                UnassignedEntitiesEmptyText = Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_OTHER
            };
        }
    }

    protected TextBox SearchBox;
    protected TableTitleControl m_titleEntities;
    protected GridView m_gridEntities;
    protected LinqDataSource DataSourceEntities;

    List<EntityTypeInfo> _EntityTypeInfos = null;
    List<EntityTypeInfo> EntityTypeInfos
    {
        get
        {
            if (_EntityTypeInfos == null)
            {
                // Built once per control instance on first access, and list order becomes tag
                // order in the title. ModuleService appears twice, told apart only by
                // configuration types, so lookups by TypeName rely on those entries producing
                // different names; with equal names the first entry would always win.
                _EntityTypeInfos = new List<EntityTypeInfo>
                {
                    EntityTypeInfo.Create(EntityTypes.User,       Resources.StringTable.TENANT_ENTITIES_NO_USERS,         Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_USERS),
                    EntityTypeInfo.Create(EntityTypes.Team,       Resources.StringTable.TENANT_ENTITIES_NO_TEAMS,         Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_TEAMS),
                    EntityTypeInfo.Create(EntityTypes.SubscriptionUser,    Resources.StringTable.TENANT_ENTITIES_NO_SUBUSERS,      Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_SUBUSERS),
                    EntityTypeInfo.Create(EntityTypes.Feed, Resources.StringTable.TENANT_ENTITIES_NO_FEEDS,         Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_FEEDS),
                    EntityTypeInfo.Create(EntityTypes.Policy,     Resources.StringTable.TENANT_ENTITIES_NO_POLICIES,      Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_POLICIES),
                    EntityTypeInfo.Create(EntityTypes.ModuleService,     Resources.StringTable.TENANT_ENTITIES_NO_EVENT_SOURCES, Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_EVENT_SOURCES,
                        ConfigurationTypes.EventSource, ConfigurationTypes.EventProvider),
                    EntityTypeInfo.Create(EntityTypes.MessageRoute,      Resources.StringTable.TENANT_ENTITIES_NO_MESSAGE_ROUTES,Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_MESSAGE_ROUTES),
                    EntityTypeInfo.Create(EntityTypes.ModuleService,     Resources.StringTable.TENANT_ENTITIES_NO_SCRIPTS,       Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NO_SCRIPTS,
                        ConfigurationTypes.Script),
                    EntityTypeInfo.CreateOther()
                };
            }

            return _EntityTypeInfos;
        }
    }

    public bool BufferChangedEntitiesInSession { get; set; }
    /// <summary>
    /// Reads the session list under a fixed key. When absent, it creates an empty list and stores
    /// it before returning, so this getter never returns null and additions go to the stored list.
    /// </summary>
    List<TenantEntityChangeInfo> TenantEntitiesChanged
    {
        get
        {
            var list = Session["TenantEntitiesChanged"] as List<TenantEntityChangeInfo>;

            if (list == null)
            {
                list = new List<TenantEntityChangeInfo>();
                Session["TenantEntitiesChanged"] = list;
            }

            return list;
        }
    }

    public List<TenantEntityChangeInfo> GetChangedTenantEntities()
    {
        return TenantEntitiesChanged;
    }

    /// <summary>
    /// Unlike the instance getter, this reads the same key without creating anything, so it returns
    /// null when nothing has been stored yet.
    /// </summary>
    public static List<TenantEntityChangeInfo> GetChangedTenantEntities(System.Web.SessionState.HttpSessionState session)
    {
        return session["TenantEntitiesChanged"] as List<TenantEntityChangeInfo>;
    }

    public void ClearChangedTenantEntities()
    {
        // Empties the list but keeps the session entry, creating one first if absent; the static
        // overload below removes the key instead.
        TenantEntitiesChanged.Clear();
    }

    public static void ClearChangedTenantEntities(System.Web.SessionState.HttpSessionState session)
    {
        session.Remove("TenantEntitiesChanged");
    }

    private static int DummyEntityUniqueID = -1;

    // create this on the fly to avoid any problems caused by LinqDataSource query caching
    TenantEntityUIInfo m_dummyTenantEntity
    {
        get
        {
            return new TenantEntityUIInfo
            {
                EntityUniqueID = TenantEntitiesControl.DummyEntityUniqueID,
                DisplayName = "dummy",
                EntityType = 0,
                Options = 0
            };
        }
    }

    /// <summary>
    /// Set by the Selecting handler and read by the DataBound handler during the same binding, to
    /// decide whether to hide row 0.
    /// </summary>
    bool m_bUsingDummyRow = false;

    TenantSelectionManager m_TenantSelectionManager = null;


    [PersistenceMode(PersistenceMode.InnerProperty)]
    [DefaultValue(null)]
    public AssignNewEntityControlSettings AssignNewEntityControl { get; set; }

    public class AssignNewEntityControlSettings
    {
        public bool Visible { get; set; }
        public string WebMethodUrlAssignEntity { get; set; }
        public string WebMethodUrlGetAvailableEntities { get; set; }
    }

    string m_JavascriptId = null;
    /// <summary>
    /// Id according to ID attribut in HTML
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public string JavascriptId
    {
        // Computed from ClientID only once Page is set and then kept; before that the getter
        // returns null. The value also becomes the JavaScript variable name in the startup script.
        get
        {
            if (Page != null && m_JavascriptId == null)
            {
                m_JavascriptId = ClientID + "_manager";
            }

            return this.m_JavascriptId;
        }
    }
    public int? TenantID { get; set; }
    [DefaultValue(true)]
    public bool TenantSelectionEditable { get; set; } = true;

    public event EventHandler<TenantEntitiesSelectingEventArgs> Selecting;

    public event EventHandler<TenantEntityChangeInfo> TenantEntityChanged;

    public string PostBackEventTarget
    {
        get
        {
            // The grid's UniqueID is handed to the client script as the postback target for
            // refresh requests.
            return m_gridEntities.UniqueID;
        }
    }

    /********************************************************
    *******        E V E N T   H A N D L E R S         ******* 
    ********************************************************/
    protected override void OnInit(EventArgs e)
    {
        // Must exist before any row's pcTenants_Init runs, because that handler uses it to set up
        // the popups.
        m_TenantSelectionManager = new TenantSelectionManager();
        InitFields();
    }

    private void InitFields()
    {
        m_titleEntities.SetPageSize(m_gridEntities);
        // On the first request of a page, leftover buffered changes from an earlier visit in the
        // same session are dropped; on postbacks the buffer is kept.
        if (!IsPostBack && BufferChangedEntitiesInSession)
        {
            TenantEntitiesChanged.Clear();
        }
    }

    /// <summary>
    /// initialize control properties
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {
        // Tags are rebuilt from EntityTypeInfos on every load; the selected tag string is later
        // matched back against TypeName.
        m_titleEntities.TagList = EntityTypeInfos.Select(et => et.TypeName).ToArray();
        m_titleEntities.DataBind();
        // The footer is shown only when assign settings exist and are marked Visible; with no
        // settings it stays hidden.
        m_gridEntities.ShowFooter = AssignNewEntityControl?.Visible ?? false;
    }

    protected override void OnPreRender(EventArgs e)
    {
        // Binding here, rather than in OnLoad, means the tag, page index and search changes made
        // by this postback's event handlers are already applied to the query.
        m_gridEntities.DataBind();

        // These defaults apply when no tag is selected or the selected name matches no entry. They
        // are the raw entity-type value 917503, the generic watermark and assign text, and the
        // JavaScript literal null for configuration types.
        int selectedEntityType = 917503;
        var selectedWatermark = Resources.StringTable.SEARCHPANEL_WATERMARK_ENTITIES;
        string selectedAssignText = Resources.StringTable.ASSIGN_ENTITY;
        string javascriptConfigurationTypes = "null";

        // update text box watermark 
        var tagEntityType = m_titleEntities.SelectedTag;

        if (!string.IsNullOrEmpty(tagEntityType))
        {
            var selectedTypeInfo = EntityTypeInfos.FirstOrDefault(et => et.TypeName == tagEntityType);
            if (selectedTypeInfo != null)
            {
                selectedEntityType = (int)selectedTypeInfo.Type;
                selectedAssignText = selectedTypeInfo.AssignText;
                selectedWatermark = selectedTypeInfo.SearchText;

                if (selectedTypeInfo.ConfigurationTypes != null &&
                    selectedTypeInfo.ConfigurationTypes.Any())
                {
                    // Builds a JavaScript array literal from the enum integers; for example,
                    // configuration types with values 3 and 5 would give "[3,5]".
                    javascriptConfigurationTypes = "[" + string.Join(",", selectedTypeInfo.ConfigurationTypes.Select(ct => ((int)ct).ToString())) + "]";
                }
            }
        }
        SearchBox.Attributes["placeholder"] = selectedWatermark;

        if (AssignNewEntityControl?.Visible ?? false)
        {
            var script = new StringBuilder();

            // The script declares a variable named by JavascriptId, configures it with the tenant
            // (0 when TenantID is null), the assign text and web-method URLs, then calls init with
            // the entity type and configuration-type literal.
            script.AppendLine("var " + this.JavascriptId + " = new TenantEntitiesManager({");
            script.AppendLine("Logger: Logger,");
            script.AppendLine("TenantID: " + (TenantID ?? 0) + ",");
            script.AppendLine("TextBoxAssignEntitySelector: '#tbxAssignEntity',");
            script.AppendLine("TextBoxAssignEntityWatermark: '" + selectedAssignText + "',");
            script.AppendLine("ActionUrlAssignEntity: '" + AssignNewEntityControl.WebMethodUrlAssignEntity + "',");
            script.AppendLine("ActionUrlGetAvailableEntities: '" + AssignNewEntityControl.WebMethodUrlGetAvailableEntities + "',");
            script.AppendLine("RefreshPostBackEventTarget: '" + this.PostBackEventTarget + "',");
            // Client-side refresh posts back to the grid with the argument "refresh".
            script.AppendLine("RefreshPostBackEventArgument: 'refresh'});");
            script.AppendLine(string.Format("{0}.init({1}, {2});", this.JavascriptId, selectedEntityType, javascriptConfigurationTypes));

            System.Web.UI.ScriptManager.RegisterStartupScript(Page, GetType(), "OnPreRender", script.ToString(), true);
        }

        base.OnPreRender(e);
    }

    protected void m_titleEntities_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        // Passes the grid and its current data source to the title control, which applies the new
        // number of records per page.
        m_titleEntities.OnChangeNumberOfRecords(m_gridEntities, m_gridEntities.DataSource);
    }

    protected void m_titleEntities_TagSelected(string selectedTag)
    {
        // Switching tags returns to the first page, so the old page index cannot point past the
        // end of the new, possibly shorter result.
        m_gridEntities.PageIndex = 0;
    }

    protected void DataSourceEntities_Selecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        // With no selected tag, or no matching entry, entityType and configTypes stay null when
        // passed to the handler.
        EntityTypes? entityType = null;
        // The general empty text depends on whether one tenant is shown (TenantID set) or the
        // unassigned list (TenantID null); a matched tag replaces it with its type-specific text
        // for the same case.
        var emptyText = TenantID != null ?
            Resources.StringTable.TENANT_ENTITIES_NONE :
            Resources.StringTable.TENANT_ENTITIES_UNASSIGNED_NONE;
        string tagEntityType = m_titleEntities.SelectedTag;
        ConfigurationTypes[] configTypes = null;
        if (!string.IsNullOrEmpty(tagEntityType))
        {
            EntityTypeInfo eti = EntityTypeInfos.FirstOrDefault(et => et.TypeName == tagEntityType);
            if (eti != null)
            {
                entityType = eti.Type;
                configTypes = eti.ConfigurationTypes;
                emptyText = TenantID != null ?
                    eti.TenantEntitiesEmptyText :
                    eti.UnassignedEntitiesEmptyText;
            }
        }

        List<TenantEntityUIInfo> entities = null;
        int totalCount = 0;

        // With no subscriber the grid receives an empty list and a total of zero.
        if (Selecting != null)
        {
            var sourceArgs = new TenantEntitiesSelectingEventArgs
            {
                EntityTypes = entityType,
                ConfigurationTypes = configTypes,
                StartRowIndex = e.Arguments.StartRowIndex,
                MaximumRows = e.Arguments.MaximumRows,
                Search = this.SearchBox.Text
            };

            Selecting(this, sourceArgs);

            entities = sourceArgs.Entities;
            totalCount = sourceArgs.TotalCount;
        }

        if (entities == null)
        {
            entities = new List<TenantEntityUIInfo>();
        }

        // if the gridview is empty the footer will be invisible 
        // the same behaviour occurs when paging with linqDataSource and viewstate is off
        // as a work around just add a dummy to prevent 
        // this empty dummy row will be made invisible in code behind
        m_bUsingDummyRow = false;
        // With the footer visible and no entities, one placeholder is added and the total row
        // count is forced to 1, so the grid renders a row and therefore its footer. The title's
        // paging still receives the real totalCount, for example 0.
        if ((AssignNewEntityControl?.Visible ?? false) && !entities.Any())
        {
            m_bUsingDummyRow = true;
            entities.Add(m_dummyTenantEntity);
        }

        e.Result = entities;
        // The list holds only the current page; TotalRowCount tells the grid how many rows exist
        // in all, for its pager.
        e.Arguments.TotalRowCount = m_bUsingDummyRow ? 1 : totalCount;
        m_titleEntities.UpdatePagingInformation(totalCount, m_gridEntities.PageIndex);
        m_gridEntities.EmptyDataText = emptyText;
    }

    protected void m_gridEntities_DataBound(object sender, EventArgs e)
    {
        // When the placeholder was added it is the only row, so hiding row 0 leaves just the
        // footer.
        if (m_bUsingDummyRow && m_gridEntities.Rows.Count > 0)
        {
            // make visibility invisible as described in dodatasourceselecting
            m_gridEntities.Rows[0].Visible = false;
        }
    }

    protected void pcTenants_Init(object sender, EventArgs e)
    {
        PopupControl pcTenants = sender as PopupControl;
        // The popup is initialized only when the row's naming container yields a
        // TenantEntityUIInfo data item; otherwise it is left as is.
        var dataItem = System.Web.UI.DataBinder.GetDataItem(pcTenants.NamingContainer) as TenantEntityUIInfo;
        if (dataItem != null)
        {
            m_TenantSelectionManager.InitTenantSelection(dataItem.EntityTenants, dataItem.EntityType, pcTenants, dataItem.TenantIsRequired);
        }
    }

    protected void pcTenants_DataBinding(object sender, EventArgs e)
    {
        PopupControl pcTenants = sender as PopupControl;
        GridViewRow dataItem = pcTenants.NamingContainer as GridViewRow;
        // Only rows whose index falls within DataKeys are handled; the key read is the row's first
        // data-key value, the entity unique id.
        if (dataItem.RowIndex < m_gridEntities.DataKeys.Count)
        {
            int tenantEntityId = (int)m_gridEntities.DataKeys[dataItem.RowIndex].Value;
            if (BufferChangedEntitiesInSession)
            {
                // check if this has already been changed and set accordingly
                var entityInfo = TenantEntitiesChanged.FirstOrDefault(te => te.EntityUniqueId == tenantEntityId);
                if (entityInfo != null)
                {
                    // sorry for the casting chaos, doesnt like int[].Contains()
                    foreach (TreeListItem item in pcTenants.Items)
                    {
                        // Items are matched by comparing string forms, so buffered tenant ids {4,
                        // 7} select exactly the items whose values are "4" and "7".
                        item.Selected = entityInfo.TenantIds.Select<int, string>(t => { return t.ToString(); }).Contains(item.Value);
                    }
                }
            }
        }
    }

    protected void pcTenants_ValueChanged(PopupControl pcTenants, PopupControl.ValueChangedEventArgs e)
    {
        GridViewRow dataItem = pcTenants.NamingContainer as GridViewRow;
        if (dataItem.RowIndex < m_gridEntities.DataKeys.Count)
        {
            int entityUniqueId = (int)m_gridEntities.DataKeys[dataItem.RowIndex].Value;

            // A multi-select popup supplies NewValues and a single-select one NewValue. For
            // example ["3","5"] gives [3,5], "12" gives [12], and an empty NewValue gives an empty
            // array; int.Parse throws on a non-numeric value.
            int[] tenantIds = e.NewValues != null ?
                    e.NewValues.Select(t => int.Parse(t)).ToArray() :
                    string.IsNullOrEmpty(e.NewValue) ? new int[0] : new[] { int.Parse(e.NewValue) };

            // find already changed entities in the session
            var entityInfo = BufferChangedEntitiesInSession ? TenantEntitiesChanged.FirstOrDefault(te => te.EntityUniqueId == entityUniqueId) : null;
            if (entityInfo == null)
            {
                entityInfo = new TenantEntityChangeInfo() { EntityUniqueId = entityUniqueId, TenantIds = tenantIds };
                if (BufferChangedEntitiesInSession)
                {
                    TenantEntitiesChanged.Add(entityInfo);
                }
            }
            else
            {
                // replace the complete list of tenant ids
                entityInfo.TenantIds = tenantIds;
            }

            // When buffering, subscribers get the same object held in the session list, so changes
            // they make to it alter the buffered entry.
            TenantEntityChanged?.Invoke(this, entityInfo);
        }
    }
    protected void SearchBox_TextChanged(object sender, EventArgs e)
    {
        // A new search returns to the first page, since the filtered result may have fewer pages
        // than the current index.
        m_gridEntities.PageIndex = 0;
    }
}
