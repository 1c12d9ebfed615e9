/*
 * Drives a configuration page for global ticketing and alert settings, which are split across
 * three tabs: common settings, broadcast thresholds and status notifications. OnInit maps each tab
 * to the names of its config items. On each load, LoadConfigInformation fetches those items into
 * m_configData and LoadData binds the active tab's grid from them. Broadcast rows are rebuilt as
 * three BroadcastData objects, and SetBroadcastData copies their posted values back into the items
 * before any rebind. Save and Refresh arrive through RaisePostBackEvent from a client-side action
 * bar, whose button list is emitted as startup script during PreRender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration.Items;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;

public class ConfigTicketManager : ConfigPage, IPostBackEventHandler
{
        #region Variables

        /// <summary>
        /// Passed with COMPONENT_NAME to both InitConfigManager and UpdateConfiguration, so loading
        /// and saving use the same settings.
        /// </summary>
        private const bool SERVER_SIDE = false;
        private const string COMPONENT_NAME = "Internal Profile Manager";
        /// <summary>
        /// Maps config item names to items for the whole component. It is null until InitConfigData
        /// runs, and stays null when loading fails, which GetTabData and SetBroadcastData treat as
        /// "nothing loaded".
        /// </summary>
        private Dictionary<string, ConfigItemGlobal> m_configData;
        /// <summary>
        /// Set only by OnRefreshClicked, so that SetBroadcastData does not overwrite freshly
        /// reloaded values with what the user had posted.
        /// </summary>
        private bool m_bDiscardPostedBroadcast;

        protected ScriptManagerProxy m_scriptManagerProxy;
        protected UpdatePanel UpdatePanelContent;
        protected MultiView m_multiViewHeader;
        protected View m_viewHeaderTab1;
        protected HeaderControl m_header;
        protected View m_viewHeaderTab2;
        protected HeaderControl HeaderControl1;
        protected View View1;
        protected HeaderControl HeaderControl2;
        protected HtmlGenericControl m_divContent;
        protected HtmlGenericControl m_tabView;
        protected TabHeader m_tabHeader;
        protected TabHeaderItem m_tabGeneral;
        protected TabHeaderItem TabHeaderItem1;
        protected TabHeaderItem TabHeaderItem2;
        protected MultiView m_multiView;
        protected View m_viewAlert;
        protected TableTitleControl TableTitleControl1;
        protected GridView m_gridViewCommon;
        protected View m_viewManagerTab;
        protected TableTitleControl TableTitleControl2;
        protected GridView m_gridViewBroadcast;
        protected View View2;
        protected TableTitleControl TableTitleControl3;
        protected GridView m_gridViewStatusNotifications;
        protected HtmlGenericControl m_tabViewNone;
        protected PlaceHolder m_phScript;

        /// <summary>
        /// Grants the page only to users holding EditAlertSettings in any positive scope.
        /// </summary>
        protected override PermissionRequirement[] RequiredPermissions
        {
            get
            {
                return new[]
                           {new PermissionRequirement
                                {Type = PermissionTypes.EditAlertSettings, Scope = RoleManager.ANY_POSITIVE_SCOPE}};
            }
        }

        /// <summary>
        /// Holds the TimeControl built in column_ConstructControl during this request.
        /// customValidator_ServerValidate skips all checks while it is null.
        /// </summary>
        private TimeControl DuplicateSuppressionControl
        {
                get;
                set;
        }

        #endregion

        #region View

        /// <summary>
        /// The numeric values must match the order of the views inside m_multiView, because
        /// CurrentView casts ActiveViewIndex directly to this enum.
        /// </summary>
        public enum Views
        {
                Common = 0,
                Broadcast = 1,
                Notifications = 2
        }

        /// <summary>
        /// Filled in OnInit and indexed with the [] operator by GetTabData and SetBroadcastData, so
        /// every Views value needs an entry here before data loads.
        /// </summary>
        private Dictionary<Views, string[]> m_dictFields = new Dictionary<Views, string[]>();

        private Views CurrentView
        {
                get
                {
                        // An index of -1 means no view is active yet; that case falls back to the
                        // common tab.
                        if (m_multiView.ActiveViewIndex == -1)
                        {
                                return Views.Common;
                        }
                        return (Views) m_multiView.ActiveViewIndex;
                }
        }

        protected HeaderControl CurrentHeader
        {
                get { return m_tabHeader.CurrentHeader; }
        }

        #endregion

        #region Initialize, Load and Refresh

        protected override void OnInit(EventArgs e)
        {
                // A missing restriction object is treated like disabled ticketing, and both cases
                // throw before any field list is built.
                LicenseRestrictions licRestrictions = LicenseRestrictions.GetLicenseRestrictions();
                if (licRestrictions == null || licRestrictions.IsTicketingDisabled)
                {
                        throw new UnauthorizedAccessException();
                }

                // These names select, through GetTabData, which global items appear on each tab. A
                // name with no matching loaded item is dropped silently.
                m_dictFields.Add(Views.Common,
                                 new[]
                                     {
                                             "LanguageOfAlertStrings", "ResponseDelayUser", "ResponseDelayEscalationMedia",
                                             "ResponseDelayMedia", "MinRemainingAckTimeToSendNotification",
                                             "DuplicateCheckWithTicketsNotOlderThan", "IfNoPolicyAppliesSendInformationTo", "DefaultTimeZone",
                                             "UseContactAddressesIfChannelIsMissingInMediaChain",
                                             "AlertResponseHandleAllAlertsWithSameExternalID", "FloodProtectionSeverities"
                                     });

                m_dictFields.Add(Views.Broadcast,
                                 new[]
                                     {
                                             "MinPercentDeliveredOnLow", "MinPercentAcceptedOnCritical", "MinTotalNumberDeliveredOnLow",
                                             "MinTotalNumberAcceptedOnCritical", "MinDeliveredOnLowType", "MinAcceptedOnCriticalType",
                                             "FeedMinTotalRequiredDeliveries", "FeedMinPercentRequiredDeliveries", "FeedMinRequiredDeliveriesType"
                                     });

                // With escalation licensed, the notifications tab also shows "NotifyEscMembersOn";
                // otherwise the list is the same minus that one item.
                if (licRestrictions != null && !licRestrictions.IsEscalationDisabled)
                {
                        m_dictFields.Add(Views.Notifications,
                                         new[]
                                             {
                                                     "NotifyEntities", "NotifyManagersOn", "NotifyEscMembersOn", "NotifyOriginatorOn",
                                                     "ManagersNotifyingService"
                                             });
                }
                else
                {
                        m_dictFields.Add(Views.Notifications,
                                         new[]
                                             {
                                                     "NotifyEntities", "NotifyManagersOn", "NotifyOriginatorOn",
                                                     "ManagersNotifyingService"
                                             });
                }

                // The field dictionary is complete before the base class continues initialisation.
                base.OnInit(e);
        }

        protected override void Page_Init(object sender, EventArgs e)
        {
                LicenseRestrictions licRestrictions = LicenseRestrictions.GetLicenseRestrictions();
                if (licRestrictions != null &&
                    licRestrictions.IsTicketingDisabled)
                {
                        RedirectForInsufficientLicense();
                }

                m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
                m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/Policy" + JS));

                this.InitActionBar();
                // Only users allowed to edit alert settings get a Save button. Passing true
                // replaces any buttons set before, so the final list is either Refresh and Save,
                // or Refresh alone.
                if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditAlertSettings, RoleManager.ANY_POSITIVE_SCOPE))
                {
                        this.SetActionBar(new List<ActionBarButtons> { ActionBarButtons.Refresh, ActionBarButtons.Save }, true);
                }
                else
                {
                        this.SetActionBar(ActionBarButtons.Refresh, true);
                }
        }

        /// <summary>
        /// Reads the edited value back only for the duplicate-check item; every other item is
        /// cancelled and left to the column's default handling. The TimeControl reports seconds,
        /// and an empty control is stored as "0". For example, a TotalSeconds of 5400 is stored as
        /// "5400".
        /// </summary>
        protected void column_GetControlValue(ConfigColumnControl sender, ConfigColumnControl.GetControlValueEventArgs args)
        {
                if (!args.ConfigFieldControl.ConfigItem.Name.Equals("DuplicateCheckWithTicketsNotOlderThan"))
                {
                        args.Cancel = true;
                        return;
                }

                TimeControl timeControl = args.ConfigFieldControl.MainControl as TimeControl;
                int? totalSeconds = timeControl.TotalSeconds;
                if (!totalSeconds.HasValue)
                {
                        args.Value = "0";
                        return;
                }
                args.Value = totalSeconds.Value.ToString();
        }

        /// <summary>
        /// Cancels the description label for every item.
        /// </summary>
        protected void column_GetControlLabelDescription(ConfigColumnControl sender,
                                                         ConfigColumnControl.GetControlLabelEventArgs args)
        {
                args.Cancel = true;
        }

        /// <summary>
        /// Replaces the label text only for the duplicate-check item; all others keep their default
        /// label.
        /// </summary>
        protected void column_GetControlLabelText(ConfigColumnControl sender,
                                                  ConfigColumnControl.GetControlLabelEventArgs args)
        {
                if (!args.ConfigFieldControl.ConfigItem.Name.Equals("DuplicateCheckWithTicketsNotOlderThan"))
                {
                        args.Cancel = true;
                        return;
                }

                args.Text = Resources.StringTable.POLICY_DUPLICATE_SUPPRESSION_GLOBAL;
        }

        /// <summary>
        /// Input styling is switched on for the recipient and time zone items, but these still fall
        /// through to the cancel below, so only the duplicate-check item gets a custom control.
        /// </summary>
        protected void column_ConstructControl(ConfigColumnControl sender,
                                               ConfigColumnControl.ConstructControlEventArgs args)
        {
                if (args.ConfigControl.ConfigItem.Name.Equals("IfNoPolicyAppliesSendInformationTo"))
                {
                        sender.InputControlStylingEnabled = true;
                }

                if (args.ConfigControl.ConfigItem.Name.Equals("DefaultTimeZone"))
                {
                        sender.InputControlStylingEnabled = true;
                }

                if (!args.ConfigControl.ConfigItem.Name.Equals("DuplicateCheckWithTicketsNotOlderThan"))
                {
                        args.Cancel = true;
                        return;
                }

                var configFieldControl = args.ConfigControl;

                configFieldControl.DisplayType = ConfigurationFIeldDisplayTypeEnum.EditControl;
                var configItem = configFieldControl.ConfigItem;

                TimeControl timeControl = null;
                // An existing main control is reused, so a new TimeControl and its validators are
                // built only on the first construction of this field.
                if (configFieldControl.MainControl != null)
                {
                        if (configFieldControl.MainControl is TimeControl)
                        {
                                timeControl = configFieldControl.MainControl as TimeControl;
                        }
                }

                else
                {
                        timeControl = new TimeControl();
                        timeControl.SkinID = "AlertSettings";
                        // Bounds the period to between one second and 86400 seconds (one day).
                        // customValidator_ServerValidate clamps to the same limits.
                        timeControl.MaxSeconds = 86400;
                        timeControl.MinSeconds = 1;
                        // Kept so that the server validator can reach this control later in the
                        // request.
                        DuplicateSuppressionControl = timeControl;
                        timeControl.ID = ConfigColumnControl.GetConfigItemID(configItem);
                        configFieldControl.AddMainControl(timeControl);

                        // The default validators are built first, and any CustomValidator among
                        // them is then given the period error text and this page's ServerValidate
                        // handler.
                        sender.ConstructDefaultValidators(configFieldControl);

                        for (int i = 0; i < configFieldControl.Validators.Count; i++)
                        {
                                var validator = configFieldControl.Validators[i];
                                if (validator is CustomValidator)
                                {
                                        (validator as CustomValidator).ErrorMessage = Resources.StringTable.POLICY_DUPLICATE_SUPPRESSION_PERIOD_ERROR;
                                        (validator as CustomValidator).ServerValidate += customValidator_ServerValidate;
                                }
                        }
                }

                // The stored value is trimmed and parsed; an empty or non-numeric value leaves the
                // control empty. For example, " 600 " becomes 600 seconds, while "" becomes null.
                int? totalSecs = null;
                int duplSec;
                if (configItem.Value != null && configItem.Value.Trim().Length > 0 &&
                    Int32.TryParse(configItem.Value.Trim(), out duplSec))
                {
                        totalSecs = new int?(duplSec);
                }

                timeControl.TotalSeconds = totalSecs;
        }

        /// <summary>
        /// Attaches a watermark hint to the recipient text box. The extender ID is the text box ID
        /// plus "_ext", and its CSS class adds "TextboxWatermark" in front of the text box's own
        /// classes.
        /// </summary>
        protected void column_ConfigurationFieldControlCreating(object sender, ConfigColumnControl.ConfigurationFieldControlCreatingEventArgs args)
        {
                if (args.ConfigItem.Name.Equals("IfNoPolicyAppliesSendInformationTo"))
                {
                        AjaxControlToolkit.TextBoxWatermarkExtender watermarkExtender = new AjaxControlToolkit.TextBoxWatermarkExtender();
                        watermarkExtender.EnableViewState = false;
                        watermarkExtender.ID = args.MainControlCreating.ID + "_ext";
                        watermarkExtender.TargetControlID = args.MainControlCreating.ID;
                        watermarkExtender.Enabled = true;
                        watermarkExtender.WatermarkCssClass = "TextboxWatermark " + (args.MainControlCreating as TextBox).CssClass;
                        watermarkExtender.WatermarkText = "administrator;admin1@company.example;admin2@company.example"; //example
                        args.CreatedControl.Controls.Add(watermarkExtender);
                }
        }

        /// <summary>
        /// When the control reports an out-of-range period, it also resets the value to the nearest
        /// limit, so the form shows a valid period next to the error. For example, 0 seconds
        /// becomes 1, and 90000 becomes 86400.
        /// </summary>
        protected void customValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
                if (DuplicateSuppressionControl == null)
                {
                        return;
                }

                CustomValidator validator = source as CustomValidator;

                if (!DuplicateSuppressionControl.IsValid())
                {
                        if (DuplicateSuppressionControl.MinSecondsLessThan)
                        {
                                validator.ErrorMessage = Resources.StringTableDialogs.POLICY_DUPLICATE_SUPPRESSION_VALID_PERIOD_MIN;
                                DuplicateSuppressionControl.TotalSeconds = 1;
                        }
                        else if (DuplicateSuppressionControl.MaxSecondsExceeded)
                        {
                                validator.ErrorMessage = Resources.StringTableDialogs.POLICY_DUPLICATE_SUPPRESSION_VALID_PERIOD_MAX;
                                DuplicateSuppressionControl.TotalSeconds = 86400;
                        }
                        else
                        {
                                validator.ErrorMessage = Resources.StringTable.POLICY_DUPLICATE_SUPPRESSION_PERIOD_ERROR;
                        }
                        args.IsValid = false;
                }
        }

        /// <summary>
        /// Returns false only when view changes are allowed and loading failed, in which case the
        /// tab area is swapped for the empty view. In every other case it returns true, even on
        /// error, and binds data only when no error occurred.
        /// </summary>
        private bool LoadConfigInformation(bool bRefresh, bool bCanChangeView)
        {
                this.InitConfigManager(this.CurrentHeader, COMPONENT_NAME, SERVER_SIDE);

                // all other dependent calls have to check on ConfigInitError
                if (!this.ConfigInitError)
                {
                        this.InitConfigData(this.CurrentHeader, COMPONENT_NAME, bRefresh);
                }

                if (bCanChangeView)
                {
                        if (this.ConfigInitError)
                        {
                                this.m_tabView.Visible = false;
                                this.m_tabViewNone.Visible = true;
                                return false;
                        }

                        this.m_tabView.Visible = true;
                        this.m_tabViewNone.Visible = false;
                }

                //load data here
                if (!this.ConfigInitError)
                {
                        LoadData(this.CurrentView);
                }

                return true;
        }

        protected override void Page_Load(object sender, EventArgs e)
        {
                base.Page_Load(sender, e);
                // Only the first request passes true as the refresh flag; postbacks pass false.
                this.LoadConfigInformation(!this.IsPostBack, true);
        }

        protected override void Page_PreRender(object sender, EventArgs e)
        {
                // On a load error, neither the action bar script nor the base PreRender runs.
                if (this.ConfigInitError)
                {
                        return;
                }

                this.UpdateActionBar();
                base.Page_PreRender(sender, e);
        }

        #endregion

        #region Load and refresh

        /// <summary>
        /// Returns null when nothing is loaded, which LoadData takes as a signal to bind nothing.
        /// </summary>
        private ConfigItemGlobal[] GetTabData(Views view)
        {
                if (m_configData == null)
                {
                        return null;
                }

                var configItems = m_dictFields[view];
                return GetTabData(configItems, m_configData);
        }

        private ConfigItemGlobal[] GetTabData(string[] configItems, Dictionary<string, ConfigItemGlobal> dictData)
        {
                // The inner join keeps only items whose Name is in the tab's list, in the order
                // m_configData enumerates its values rather than the list's order.
                return dictData.Values.Join(configItems, ci => ci.Name, ciJoin => ciJoin, (ci, ciJoin) => ci).ToArray();
        }

        private void InitConfigData(HeaderControl headerControl, string strComponentName, bool bRefreshData)
        {
                // A null result marks the whole page as failed, and the header shows the config
                // manager's error.
                m_configData = m_configManager.GetConfigGlobalItems(strComponentName, bRefreshData);

                if (m_configData == null)
                {
                        headerControl.SetHeader(GetConfigError(m_configManager), HeaderTypes.Error);
                        ConfigInitError = true;
                }
        }

        /// <summary>
        /// Builds the selectable values for one item, keyed by that item's name. Two fixed codes
        /// come first, followed by every available media type as string plus image URL.
        /// </summary>
        private Dictionary<string, List<ConfigFieldValue>> GetChannelInfos(string strConfigItem)
        {
                Dictionary<string, List<ConfigFieldValue>> dictResult = new Dictionary<string, List<ConfigFieldValue>>();

                List<ConfigFieldValue> lstChannelInfos = new List<ConfigFieldValue>();

                //This is on raw message type, so mediaType is not set!
                lstChannelInfos.Add(new ConfigFieldValue("FF", MediaChannelManager.GetMediaTypeImageUrl("FF")));
                lstChannelInfos.Add(new ConfigFieldValue("FM", MediaChannelManager.GetMediaTypeImageUrl("FM")));

                var mediaTypeInfos = MediaChannelManager.GetAvailableMediaTypeInfos();
                foreach (MediaType mediaType in mediaTypeInfos)
                {
                        lstChannelInfos.Add(new ConfigFieldValue(MediaType.MediaTypesToString(mediaType.Type), MediaChannelManager.GetMediaTypeImageUrl(mediaType.Type)));
                }

                dictResult.Add(strConfigItem, lstChannelInfos);

                return dictResult;
        }

        #endregion

        #region Views and Controls

        private void LoadData(Views view)
        {
                // Runs first so that broadcast values posted in this request are written into
                // m_configData before any grid is rebound from it.
                this.SetBroadcastData();

                var configItems = GetTabData(view); //get config for current view

                //if view is not loaded, no configs are loaded yet
                if (configItems == null)
                {
                        return;
                }


                if (view == Views.Common)
                {
                        m_gridViewCommon.DataSource = configItems;
                        m_gridViewCommon.DataBind();
                }
                else if (view == Views.Broadcast)
                {
                        m_gridViewBroadcast.DataSource = GetBroadcastDataSource(configItems);
                        m_gridViewBroadcast.DataBind();
                }
                else if (view == Views.Notifications)
                {
                        // The notifications grid's edit column needs the channel choices for
                        // "ManagersNotifyingService" set before binding.
                        ConfigColumnControl editColumn = GetEditColumn(view);
                        if (editColumn != null)
                        {
                                editColumn.ConfigItemInfos = GetChannelInfos("ManagersNotifyingService");
                        }

                        m_gridViewStatusNotifications.DataSource = configItems;
                        m_gridViewStatusNotifications.DataBind();
                }
        }

        /// <summary>
        /// Always returns exactly three rows in the order delivered, accepted, feed.
        /// SetBroadcastData reads Rows[0] to Rows[2] in that same order.
        /// </summary>
        private List<BroadcastData> GetBroadcastDataSource(ConfigItemGlobal[] configItems)
        {
                List<BroadcastData> lstBroadcastItems = new List<BroadcastData>();

                var minDelivered = GetBroadcastData(configItems, "MinDeliveredOnLowType", "MinPercentDeliveredOnLow", "MinTotalNumberDeliveredOnLow");
                var minAccepted = GetBroadcastData(configItems, "MinAcceptedOnCriticalType", "MinPercentAcceptedOnCritical", "MinTotalNumberAcceptedOnCritical");
                var minFeedDelivered = GetBroadcastData(configItems, "FeedMinRequiredDeliveriesType", "FeedMinPercentRequiredDeliveries", "FeedMinTotalRequiredDeliveries");

                lstBroadcastItems.Add(minDelivered);
                lstBroadcastItems.Add(minAccepted);
                lstBroadcastItems.Add(minFeedDelivered);

                return lstBroadcastItems;
        }

        /// <summary>
        /// Merges three config items into one grid row. The type item supplies the labels and the
        /// requirement type, which defaults to Percentage when the item is missing or unparsable.
        /// The value is then read only from the item matching that type.
        /// </summary>
        private BroadcastData GetBroadcastData(ConfigItemGlobal[] configItems, string typeName, string percentName, string totalNumberName)
        {
                var configType = configItems.Where(c => string.Equals(c.Name, typeName)).FirstOrDefault();

                // Names containing "feed" in any case, such as "FeedMinRequiredDeliveriesType",
                // get the feed wording; the other two rows get the broadcast wording.
                var broadcastData = new BroadcastData { DisplayText = configType != null ? configType.Display : string.Empty,
                                                                                DisplayDescription = configType != null ? configType.Description : string.Empty,
                                                                                DisplayPercent = typeName.IndexOf("feed", StringComparison.CurrentCultureIgnoreCase) < 0 ? Resources.StringTable.ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_PERCENT : Resources.StringTable.ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_PERCENT,
                                                                                DisplayTotal = typeName.IndexOf("feed", StringComparison.CurrentCultureIgnoreCase) < 0 ? Resources.StringTable.ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_TOTAL_NUMBER : Resources.StringTable.ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_TOTAL_NUMBER,

                                                                                Type = configType != null ? EnumHelper.ParseToEnum<BroadcastRequirements>(configType.Value, BroadcastRequirements.Percentage) : BroadcastRequirements.Percentage};


                // NumberValue stays null when the matching item is missing or not an integer.
                int? value = null;
                if (broadcastData.Type == BroadcastRequirements.Percentage)
                {
                        var configMinPercent = configItems.Where(c => string.Equals(c.Name, percentName)).FirstOrDefault();
                        int percentValue;
                        if (configMinPercent != null && Int32.TryParse(configMinPercent.Value, out percentValue))
                        {
                                value = percentValue;
                        }
                }
                else if (broadcastData.Type == BroadcastRequirements.TotalNumber)
                {
                        var configMinTotalNumber = configItems.Where(c => string.Equals(c.Name, totalNumberName)).FirstOrDefault();
                        int totalValue;
                        if (configMinTotalNumber != null && Int32.TryParse(configMinTotalNumber.Value, out totalValue))
                        {
                                value = totalValue;
                        }
                }

                broadcastData.NumberValue = value;

                return broadcastData;
        }

        /// <summary>
        /// Pulls the edited values of one tab's grid into its config items through the grid's edit
        /// column.
        /// </summary>
        private void GetPostData(Views view)
        {
                var editColumn = this.GetEditColumn(view);

                if (editColumn != null)
                {
                        editColumn.GetConfigValues();
                }
        }

        /// <summary>
        /// The editable column is expected at index 1. Grids with one column or none yield null.
        /// </summary>
        public ConfigColumnControl GetEditColumn(Views view)
        {
                var gv = this.GetGridView(view);
                if (gv.Columns.Count > 1)
                {
                        return gv.Columns[1] as ConfigColumnControl;
                }
                return null;
        }


        /// <summary>
        /// Any other value falls back to the common grid.
        /// </summary>
        public GridView GetGridView(Views view)
        {
                switch (view)
                {
                        case Views.Common:
                                return m_gridViewCommon;

                        case Views.Broadcast:
                                return m_gridViewBroadcast;

                        case Views.Notifications:
                                return m_gridViewStatusNotifications;

                        default:
                                return m_gridViewCommon;
                }
        }

        #endregion

        #region Events

        /// <summary>
        /// Refreshes the current header with the outcome of the validation.
        /// </summary>
        protected void m_tabHeader_ValidationFailure(object sender, EventArgs e)
        {
                this.UpdateValidation(this.CurrentHeader);
        }

        /// <summary>
        /// Binds the tab that has just become current.
        /// </summary>
        protected void m_tabHeader_NavigatedEvent(object sender, TabHeader.NavigationEventArgs args)
        {
                this.LoadData(this.CurrentView);
        }

        /// <summary>
        /// Collects the edits of the view CurrentView reports at this moment, including broadcast
        /// rows, before the tab changes.
        /// </summary>
        protected void m_tabHeader_NavigateToEvent(object sender, TabHeader.NavigateToEventArgs args)
        {
                this.GetPostData(this.CurrentView);
                this.SetBroadcastData();
        }

        #endregion

        #region ActionBar

        protected enum ActionBarButtons
        {
                Save,
                Refresh
        }

        protected List<ActionBarButtons> CurrentButtons
        {
                get;
                set;
        }

        /// <summary>
        /// The postback argument must be the name of an ActionBarButtons value; anything else is
        /// ignored.
        /// </summary>
        public void RaisePostBackEvent(string strButtonId)
        {
                ActionBarButtons result;
                if (!EnumTryParse(strButtonId, out result))
                {
                        return;
                }

                switch (result)
                {
                        case ActionBarButtons.Save:
                                this.OnSaveClicked();
                                break;
                        case ActionBarButtons.Refresh:
                                this.OnRefreshClicked();
                                break;
                }
        }

        /// <summary>
        /// Wraps a single button in a list for the overload below.
        /// </summary>
        private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
        {
                SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
        }

        /// <summary>
        /// With bHideOtherButtons false, buttons are appended to the existing list, so calling it
        /// twice with the same button lists that button twice.
        /// </summary>
        private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
        {
                if (CurrentButtons == null)
                {
                        CurrentButtons = new List<ActionBarButtons>();
                }

                if (bHideOtherButtons)
                {
                        CurrentButtons.Clear();
                }

                CurrentButtons.AddRange(buttons);
        }

        private void InitActionBar()
        {
                // Registered under a fixed key, so it is emitted at most once per page for this
                // type.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", ";initActionBar();", true);
        }

        /// <summary>
        /// Builds the array literal from CurrentButtons. For example, Refresh then Save yields
        /// ";updateActionBar(['Refresh', 'Save']);", and an empty or null list yields
        /// "updateActionBar([])".
        /// </summary>
        private void UpdateActionBar()
        {
                string buttonList = string.Empty;
                if (CurrentButtons != null)
                {
                        buttonList = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
                }

                this.Page.ClientScript.RegisterStartupScript(
                    this.GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", buttonList), true);
        }

        protected void OnRefreshClicked()
        {
                //View is refreshed as well, refresh current view
                m_bDiscardPostedBroadcast = true;
                this.LoadConfigInformation(true, true);
        }

        protected void OnSaveClicked()
        {
                // Broadcast rows need no step here: Page_Load runs before postback event handling,
                // and its LoadData has already copied them in through SetBroadcastData.
                this.GetPostData(this.CurrentView);
                this.Page.Validate("ValidateDetails");

                // Nothing is saved unless the "ValidateDetails" group and any header checks pass.
                if (this.UpdateValidation(this.CurrentHeader))
                {
                        if (!this.m_configManager.UpdateConfiguration(COMPONENT_NAME, SERVER_SIDE))
                        {
                                this.CurrentHeader.SetHeader(this.GetConfigError(m_configManager), HeaderTypes.Error);
                                return;
                        }

                        this.CurrentHeader.SetHeader(Resources.UserMessages.OK_DATA_UPDATED, HeaderTypes.OK);
                        //Inform profile manager that config needs to be updated
                        Session["PROFILEMANAGER_CONFIGURATION"] = null;
                }
        }

        #endregion

        /// <summary>
        /// Relies on fixed positions in the broadcast cell: the TextBox at index 1 and the
        /// DropDownList at index 5. Returns null when the text is not an integer. An unparsable
        /// selection falls back to Percentage.
        /// </summary>
        private BroadcastData GetBroadcastDataFromControls(ControlCollection controls)
        {
                var type = EnumHelper.ParseToEnum<BroadcastRequirements>((controls[5] as DropDownList).SelectedValue, BroadcastRequirements.Percentage);
                int value = 0;
                if (!Int32.TryParse((controls[1] as TextBox).Text, out value))
                {
                        return null;
                }

                return new BroadcastData { Type = type, NumberValue = value };
        }

        #region Broadcast view

        private void SetBroadcastData()
        {
                // Skipped after a refresh, on other tabs, before data is loaded, and before the
                // broadcast grid has any rows.
                if (m_bDiscardPostedBroadcast || this.CurrentView != Views.Broadcast || m_configData == null || m_gridViewBroadcast.Rows == null || m_gridViewBroadcast.Rows.Count == 0)
                {
                        return;
                }

                // Limits the loop to broadcast item names that actually exist in the loaded data.
                var configItemNames = m_configData.Keys.Where(c => m_dictFields[Views.Broadcast].Any(f => string.Equals(f, c))); //to determine which config items the grid view contains

                var minDeliveredData = GetBroadcastDataFromControls(m_gridViewBroadcast.Rows[0].Cells[1].Controls);
                var minAcceptedData = GetBroadcastDataFromControls(m_gridViewBroadcast.Rows[1].Cells[1].Controls);
                var minFeedDeliveredData = GetBroadcastDataFromControls(m_gridViewBroadcast.Rows[2].Cells[1].Controls);

                foreach (string configItemName in configItemNames)
                {
                        var configItem = m_configData[configItemName];

                        BroadcastData currentBroadcastData = null;
                        // Each item goes to its row by exact name. Any broadcast item not listed
                        // in the first two groups goes to the feed row.
                        if (string.Equals(configItem.Name, "MinDeliveredOnLowType") || string.Equals(configItem.Name, "MinPercentDeliveredOnLow") || string.Equals(configItem.Name, "MinTotalNumberDeliveredOnLow"))
                        {
                                currentBroadcastData = minDeliveredData;
                        }
                        else if (string.Equals(configItem.Name, "MinAcceptedOnCriticalType") || string.Equals(configItem.Name, "MinPercentAcceptedOnCritical") || string.Equals(configItem.Name, "MinTotalNumberAcceptedOnCritical"))
                        {
                                currentBroadcastData = minAcceptedData;
                        }
                        else
                        {
                                currentBroadcastData = minFeedDeliveredData;
                        }

                        // "Type" is checked before "Percent" and "Total", so names like
                        // "FeedMinRequiredDeliveriesType" are always stored as the integer value
                        // of the selected type.
                        if (configItem.Name.Contains("Type"))
                        {
                                if (currentBroadcastData == null)
                                {
                                        configItem.Value = "";
                                }
                                else
                                {
                                        configItem.Value = ((int)currentBroadcastData.Type).ToString();
                                }
                        }
                        else if (configItem.Name.Contains("Percent"))
                        {
                                // An unparsable row clears the item, and "continue" moves on to
                                // the next name.
                                if (currentBroadcastData == null || currentBroadcastData.NumberValue == null)
                                {
                                        configItem.Value = "";
                                        continue;
                                }

                                // Only the field matching the selected type keeps the number; the
                                // other is stored as "0". For example, a delivered row with
                                // TotalNumber and 25 stores "25" in "MinTotalNumberDeliveredOnLow"
                                // and "0" in "MinPercentDeliveredOnLow".
                                configItem.Value = currentBroadcastData.Type == BroadcastRequirements.Percentage ? currentBroadcastData.NumberValue.ToString() : "0";
                        }
                        else if (configItem.Name.Contains("Total"))
                        {
                                if (currentBroadcastData == null || currentBroadcastData.NumberValue == null)
                                {
                                        configItem.Value = "";
                                        continue;
                                }

                                configItem.Value = currentBroadcastData.Type == BroadcastRequirements.TotalNumber ? currentBroadcastData.NumberValue.ToString() : "0";
                        }
                }
        }

        /// <summary>
        /// Validates one broadcast row at a time, finding the row through the validator's naming
        /// container. The error texts use the first Label found in the row's first cell.
        /// </summary>
        protected void m_validatorBroadcast_ServerValidate(object source, ServerValidateEventArgs args)
        {
                var validator = source as CustomValidator;

                //Name
                var lblName = (validator.NamingContainer as GridViewRow).Cells[0].Controls.Cast<Control>().ToList().Where(c => c is Label).FirstOrDefault() as Label;

                var data = this.GetBroadcastDataFromControls((validator.NamingContainer as GridViewRow).Cells[1].Controls);

                if (data == null || data.NumberValue == null)
                {
                        args.IsValid = false;
                        validator.ErrorMessage = string.Format(Resources.StringTable.VALIDITY_NOT_A_NUMBER, lblName.Text.Trim());
                        return;
                }

                // Percentages must lie between 0 and 100. For example, 150 with Percentage fails
                // here, while 150 with TotalNumber passes.
                if (data.Type == BroadcastRequirements.Percentage && (data.NumberValue < 0 || data.NumberValue > 100))
                {
                        args.IsValid = false;
                        validator.ErrorMessage = string.Format(Resources.StringTable.VALIDITY_OUT_OF_RANGE_MINMAX, lblName.Text.Trim(), 0, 100);
                        return;
                }

                // Any type fails on a negative number.
                if (data.NumberValue < 0)
                {
                        args.IsValid = false;
                        validator.ErrorMessage = string.Format(Resources.StringTable.VALIDITY_OUT_OF_RANGE_MIN, lblName.Text.Trim(), 0);
                        return;
                }
        }

        /// <summary>
        /// Relabels the first two entries of the requirement list with the row's percent and total
        /// texts. Lists with fewer than two entries, or rows without a BroadcastData item, are left
        /// unchanged.
        /// </summary>
        protected void m_ddBroadcastRequirement_DataBinding(object sender, EventArgs e)
        {
                var ddl = sender as DropDownList;
                if (ddl == null || ddl.Items.Count < 2)
                {
                        return;
                }

                var data = DataBinder.GetDataItem(ddl.NamingContainer) as BroadcastData;
                if (data == null)
                {
                        return;
                }

                //set display text
                ddl.Items[0].Text = data.DisplayPercent;
                ddl.Items[1].Text = data.DisplayTotal;
        }

        #endregion
}
