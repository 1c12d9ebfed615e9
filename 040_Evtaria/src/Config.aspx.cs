/*
 * Drives a configuration overview page for one configuration category, chosen by the ConfigType
 * query-string value. Properties derive from that category the empty-list text, the delete
 * confirmation, the required permissions, and two JSON strings for the client: the overview data
 * and the toolbar actions, whose action strings call an m_configOverview script object. ConfigType
 * is parsed from the query string again on every read, so nothing is cached between these
 * properties. On load, a session message stored under "ConfigMsg" is shown in the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Models.Modules;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using System.Web.Script.Serialization;

public class pages_Config : BasePageSlim
{
    #region pages_Config Members

    /// <summary>
    /// These names become the Id values of the selection-dependent toolbar actions built in
    /// JSConfigActions.
    /// </summary>
    private const string ACTION_ACTIVATE = "Activate";
    private const string ACTION_DEACTIVATE = "Deactivate";
    private const string ACTION_DELETE = "Delete";
    private const string ACTION_COPY = "Copy";

    public override bool HideDefaultHeadline
    {
        get { return false; }
    }

    /// <summary>
    /// Text for an empty list. Any category other than the three handled ones gets an empty string.
    /// </summary>
    public string NoItemsText
    {
        get
        {
            switch (ConfigType)
            {
                case ConfigurationTypes.EventSource:
                    return Resources.StringTable.PAGE_HEADER_NO_ES_FOUND;

                case ConfigurationTypes.NotificationChannel:
                    return Resources.StringTable.PAGE_HEADER_NO_NC_FOUND;

                case ConfigurationTypes.ITAutomation:
                    return Resources.StringTable.PAGE_HEADER_NO_IT_AUTOMATION_FOUND;

                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Passed as the confirmation text of the Delete action. It is empty for any category without
    /// its own message.
    /// </summary>
    public string DeleteConfirmText
    {
        get
        {
            switch (ConfigType)
            {
                case ConfigurationTypes.EventSource:
                    return Resources.StringTable.CONFIRM_DELETE_ES;

                case ConfigurationTypes.NotificationChannel:
                    return Resources.StringTable.CONFIRM_DELETE_NC;

                case ConfigurationTypes.ITAutomation:
                    return Resources.StringTable.CONFIRM_DELETE_CONN;

                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// The query-string key is read here. The third argument to the helper is passed as true. The
    /// result is whatever the helper writes to the out variable, and it is recomputed on each
    /// access.
    /// </summary>
    public ConfigurationTypes ConfigType
    {
        get
        {
            var type = ConfigurationTypes.Undefined;
            EnumHelper.TryParseToEnum(Request.QueryString["ConfigType"], out type, true);
            return type;
        }
    }

    /// <summary>
    /// Each of the three known categories requires its own edit permission. Any other value,
    /// including Undefined, falls back to NoPermissions.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            switch (ConfigType)
            {
                case ConfigurationTypes.EventSource:
                    return PermissionRequirements.EditEventSource;

                case ConfigurationTypes.NotificationChannel:
                    return PermissionRequirements.EditChannel;

                case ConfigurationTypes.ITAutomation:
                    return PermissionRequirements.EditITAutomation;

                default:
                    return PermissionRequirements.NoPermissions;
            }
        }
    }

    /// <summary>
    /// Serialized overview of every item in the current category, embedded as a JavaScript value.
    /// </summary>
    public string JsConfigData
    {
        get
        {
            ConfigurationTypes type = ConfigType;

            // The literal "null" lets the page script receive a JavaScript null instead of a
            // serialized object when no category was given.
            if (type == ConfigurationTypes.Undefined)
            {
                return "null";
            }

            var overView = ConfigUIManager.GetConfigOverview(type, false);
            return new JavaScriptSerializer().Serialize(overView);
        }
    }

    public string JSConfigActions
    {
        get
        {
            var actions = new List<FormAction>();

            ConfigurationTypes type = ConfigType;

            // Only the "new item" action depends on the category. Every category, including
            // Undefined, still gets the four selection actions below.
            switch (type)
            {
                case ConfigurationTypes.NotificationChannel:
                case ConfigurationTypes.EventSource:
                    // The gallery link carries the numeric enum value rather than its name. The
                    // text comes from ConfigUIManager for the current type.
                    actions.Add(new FormAction {
                                                   Text = ConfigUIManager.GetNewItemText(type),
                                                   Icon = "plusCircle",
                                                   Action = string.Format(@"m_configOverview.redirect('ConfigGallery.aspx?ConfigType={0}');", (int) type)
                                               });
                    break;

                case ConfigurationTypes.ITAutomation:
                    // IT automation offers "new" only when at least one licensed IT-automation
                    // module supports sub-services. Otherwise the toolbar starts with Delete.
                    if (ModuleManager.GetLicensedModules(ConfigurationTypes.ITAutomation).Where(m => m.SupportsSubServices).ToList().Count > 0)
                    {
                        actions.Add(new FormAction {
                                                       Text = Resources.StringTable.CONFIG_NEW_IT_AUTOMATION,
                                                       Icon = "plusCircle",
                                                       Action = string.Format(@"m_configOverview.redirect('ConfigGallery.aspx?ConfigType={0}');", (int) type)
                                                   });
                    }
                    break;
            }

            // The four item actions start with Visible set to false. Each carries an Id from the
            // constants above, and only Delete has a confirmation prompt.
            actions.Add(new FormAction {
                                           Id = ACTION_DELETE,
                                           Text = Resources.StringTable.CONFIG_DELETE,
                                           Icon = "cross",
                                           Action = "m_configOverview.actionDelete();",
                                           Visible = false,
                                           ConfirmationText = DeleteConfirmText
                                       });
            actions.Add(new FormAction {
                                           Id = ACTION_ACTIVATE,
                                           Text = Resources.StringTable.CONFIG_ACTIVATE,
                                           Icon = "switchOff",
                                           Action = "m_configOverview.actionActivate();",
                                           Visible = false
                                       });
            actions.Add(new FormAction {
                                           Id = ACTION_DEACTIVATE,
                                           Text = Resources.StringTable.CONFIG_DEACTIVATE,
                                           Icon = "switchOn",
                                           Action = "m_configOverview.actionDeactivate();",
                                           Visible = false
                                       });
            actions.Add(new FormAction
            {
                Id = ACTION_COPY,
                Text = Resources.StringTable.CONFIG_COPY,
                Icon = "copy",
                Action = "m_configOverview.actionCopy();",
                Visible = false
            });
            // The list order (new, delete, activate, deactivate, copy) is kept in the serialized
            // JSON array.
            return new JavaScriptSerializer().Serialize(actions);
        }
    }

    #endregion

    #region BasePageSlim Members

    protected override void OnPageInit(EventArgs e)
    {
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
        // Shows a session message stored under the "ConfigMsg" key, if there is one, in the page
        // header on every load.
        HeaderControl.ShowSessionMessage(this, "ConfigMsg");
    }

    protected override void OnPagePreRender(EventArgs e)
    {
    }

    #endregion
}
