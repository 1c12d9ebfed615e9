/*
 * Builds the detail page for one configuration item. It reads ConfigType, ModuleId,
 * ModuleConfigItemId and ServiceId from the query string, picks a form model by configuration
 * type, and serializes it to JSON through JsData for the page script. For event sources, the
 * loaded module's name decides which form is used. The same ConfigType also selects the edit
 * permission the page demands. Module is looked up on first read and kept in m_module for the rest
 * of the page instance.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Modules.OMS;
using Evtaria.Web.UI.Modules.BMCBPPM;
using System.Reflection;
using Evtaria.Models.Modules;
using Evtaria.Web.UI;

public partial class pages_ConfigDetails : BasePage
{
    /// <summary>
    /// Lookup cache for Module. While it is still null, because ModuleId is absent or GetModule
    /// returned null, every read of Module repeats the lookup.
    /// </summary>
    private ModuleUIInfo m_module = null;

    public override bool HideDefaultHeadline
    {
        get { return true; }
    }

    public ConfigurationTypes ConfigType
    {
        get
        {
            // Undefined is passed as the fallback value. With Undefined, JsData returns "{}" and
            // RequiredPermissions returns NoPermissions.
            return Evtaria.Common.Conversion.EnumHelper.ParseToEnum<ConfigurationTypes>(Request.QueryString["ConfigType"], true, ConfigurationTypes.Undefined);
        }
    }

    public int? ModuleId
    {
        get
        {
            int moduleId = 0;
            // A missing or non-numeric ModuleId gives null rather than 0, so callers can tell "no
            // id" apart from id 0.
            if (int.TryParse(Request.QueryString["ModuleId"], out moduleId))
                return moduleId;
            else
                return null;
        }
    }

    public ModuleUIInfo Module
    {
        get
        {
            if (m_module == null)
            {
                int? moduleId = ModuleId;
                if (moduleId.HasValue)
                    m_module = ModuleManager.GetModule(moduleId.Value);
            }

            return m_module;
        }
    }

    public int? ModuleConfigItemId
    {
        get
        {
            int moduleId = 0;
            if (int.TryParse(Request.QueryString["ModuleConfigItemId"], out moduleId))
                return moduleId;
            else
                return null;
        }
    }

    public Guid? ServiceId
    {
        get
        {
            Guid groupId;
            if (Guid.TryParse(Request.QueryString["ServiceId"], out groupId))
                return groupId;
            else
                return null;
        }
    }

    public string JsData
    {
        get
        {
            Form data = null;

            switch (this.ConfigType)
            {
                case ConfigurationTypes.EventSource:
                    // When Module is null, the null-conditional comparisons are false and the
                    // generic FormEventSource is used. Module names are matched exactly and
                    // case-sensitively.
                    if (Module?.ModuleName == "EventProviderAPI")
                    {
                        data = new FormWebService(ModuleId, ModuleConfigItemId);
                    }
                    else if (Module?.ModuleName == "RestAPI")
                    {
                        data = new FormRestAPI(ModuleId, ModuleConfigItemId);
                    }
                    else
                    {
                        data = new FormEventSource(ModuleId, ModuleConfigItemId);
                    }
                    break;
                case ConfigurationTypes.NotificationChannel:
                    data = new FormNotificationChannel(ModuleId, ModuleConfigItemId);
                    break;
                case ConfigurationTypes.ITAutomation:
                    data = new FormITAutomation(ModuleId, ModuleConfigItemId);
                    break;
                case ConfigurationTypes.Script:
                    Guid? serviceId = ServiceId;
                    // A valid ServiceId takes precedence, and ModuleConfigItemId is then ignored.
                    // For example, ConfigType=Script&ServiceId=<guid> builds the form from the
                    // service, not from the item id.
                    data = serviceId.HasValue ? FormScript.CreateByServiceId(ModuleId, serviceId.Value) : new FormScript(ModuleId, ModuleConfigItemId);
                    break;
                // Service, Undefined and any other type leave data null.
                case ConfigurationTypes.Service:
                default:
                    break;
            }

            if (data == null)
            {
                // Returns an empty JSON object so the page script always receives a valid literal.
                return "{}";
            }

            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(data);
        }
    }

    public bool IsOMSEnabled
    {
        get
        {
            return OMSManager.IsLicensedAndLoaded();
        }
    }

    public bool IsBPPMEnabled
    {
        get
        {
            return BPPMManager.IsLicensedAndLoaded();
        }
    }

    public string GetNewItemWizardText()
    {
        return ConfigUIManager.GetCreateItemText(this.ConfigType);
    }

    /// <summary>
    /// Maps each configuration type to its edit permission. Service, Undefined and unknown types
    /// require no permission.
    /// </summary>
    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            switch (ConfigType)
            {
                case ConfigurationTypes.EventSource:
                    return Evtaria.Web.UI.Roles.PermissionRequirements.EditEventSource;
                case ConfigurationTypes.NotificationChannel:
                    return Evtaria.Web.UI.Roles.PermissionRequirements.EditChannel;
                case ConfigurationTypes.ITAutomation:
                    return Evtaria.Web.UI.Roles.PermissionRequirements.EditITAutomation;
                case ConfigurationTypes.Script:
                    return Evtaria.Web.UI.Roles.PermissionRequirements.EditScriptingHost;
                default:
                    return Evtaria.Web.UI.Roles.PermissionRequirements.NoPermissions;
            }
        }
    }
}
