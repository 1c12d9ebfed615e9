/*
 * Serves the configuration screens' script-callable page methods. These list, activate, copy,
 * delete, edit and save module configurations, and also cover database cleanup, template upload,
 * log retrieval and command-line tool packaging. Each public static WebMethod only picks a
 * permission set, taken either from the configuration type or from the form type name, and hands
 * an inner On... method to PerformWebMethodAction. Most inner methods run their work through
 * OnModuleAction, which turns a ModuleConfigurationException into an ERROR result carrying the
 * user message and wraps any other return value in an OK result. Forms are rebuilt by reflection
 * from the FormId on every call, so no form state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using System.Web.Script.Services;
using Evtaria.Web.Http;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost;
using Evtaria.Web.UI.Modules;
using Evtaria.Models.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.Services.WebTemplates;
using System.Web;

public partial class ConfigHandler : BasePageSlim
{
    #region Base Page Methods ------------------------------------------------------------------------------------

    /// <summary>
    /// The lifecycle hooks stay empty because the page does all its work in static page methods,
    /// which run without a page instance.
    /// </summary>
    protected override void OnPageInit(EventArgs e)
    {

    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {

    }

    protected override void OnPagePreRender(EventArgs e)
    {

    }

    #endregion

    #region PageMethods

    /// <summary>
    /// Permissions come from the configuration type; a type without a mapping yields NoPermissions.
    /// </summary>
    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Refresh(ConfigurationTypes configType)
    {
        // To allow same access rights as a deactivated tab, we do not check deactivation status
        return PerformWebMethodAction(() => OnRefresh(configType), GetRequiredPermissions(configType));
    }

    /// <summary>
    /// The overview for the type is rebuilt and returned as the Result of an OK PageMethodResult.
    /// </summary>
    internal static PageMethodResult OnRefresh(ConfigurationTypes configType)
    {        
        return OnModuleAction(() => ConfigUIManager.GetConfigOverview(configType, true));
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ActionDelete(ConfigurationTypes configType, int[] ids)
    {
        // To allow same access rights as a deactivated tab, we do not check deactivation status
        return PerformWebMethodAction(() => ActionOnDelete(configType, ids), GetRequiredPermissions(configType));
    }

    /// <summary>
    /// The services are deleted first and the overview is built afterwards, so the returned list
    /// already reflects the deletion; a ModuleConfigurationException from either step ends as an
    /// ERROR result.
    /// </summary>
    internal static PageMethodResult ActionOnDelete(ConfigurationTypes configType, int[] ids)
    {
        return OnModuleAction(() =>
        {
            ModuleManager.DeleteService(ids);
            return ConfigUIManager.GetConfigOverview(configType, true);
        });
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ActionActivate(ConfigurationTypes configType, int[] ids)
    {
        // To allow same access rights as a deactivated tab, we do not check deactivation status
        return PerformWebMethodAction(() => ActionOnActivate(configType, ids), GetRequiredPermissions(configType));
    }

    /// <summary>
    /// Activation and deactivation share ActivateOrDeactivateService: true here activates, false in
    /// ActionOnDeactivate deactivates, and both return the fresh overview.
    /// </summary>
    internal static PageMethodResult ActionOnActivate(ConfigurationTypes configType, int[] ids)
    {
        return OnModuleAction(() =>
        {
            ModuleManager.ActivateOrDeactivateService(ids, true);
            return ConfigUIManager.GetConfigOverview(configType, true);
        });
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ActionCopy(Evtaria.Models.Modules.ConfigurationTypes configType, int[] ids)
    {
        // To allow same access rights as a deactivated tab, we do not check deactivation status
        return PerformWebMethodAction(() => ActionOnCopy(configType, ids), GetRequiredPermissions(configType));
    }

    internal static PageMethodResult ActionOnCopy(ConfigurationTypes configType, int[] ids)
    {
        return OnModuleAction(() =>
        {
            // Copying happens only when exactly one id is selected; for null, empty or several
            // ids, for example {4, 7}, nothing is copied and the unchanged overview is returned.
            if (ids != null && ids.Length == 1)
            {
                ModuleManager.CopyConnection(ids[0]);
            }
            return ConfigUIManager.GetConfigOverview(configType, true);
        });
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ActionDeactivate(ConfigurationTypes configType, int[] ids)
    {
        // To allow same access rights as a deactivated tab, we do not check deactivation status
        return PerformWebMethodAction(() => ActionOnDeactivate(configType, ids), GetRequiredPermissions(configType));
    }

    internal static PageMethodResult ActionOnDeactivate(ConfigurationTypes configType, int[] ids)
    {
        return OnModuleAction(() =>
        {
            ModuleManager.ActivateOrDeactivateService(ids, false);
            return ConfigUIManager.GetConfigOverview(configType, true);
        });
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ValueChanged(FormId formId, FieldValueChanged changedValue, FieldNameValue[] formValues)
    {
        // Permission comes from the form type name, as mapped in GetRequiredPermissions(FormId).
        return PerformWebMethodAction(() => OnValueChanged(formId, changedValue, formValues), GetRequiredPermissions(formId));
    }

    /// <summary>
    /// The form is rebuilt from its id and the client's current values are applied to it. Every
    /// field and action is then returned, together with the two CSS class names, so the client can
    /// redraw the whole form.
    /// </summary>
    internal static PageMethodResult OnValueChanged(FormId formId, FieldValueChanged changedValue, FieldNameValue[] formValues)
    {
        return OnModuleAction(() =>
        {
            var form = GetForm(formId);
            form.UpdateValues(formValues);

            var result = new FieldValueChangeResult() { 
                CssClassConfigFields         = form.CssClassConfigFields, 
                CssClassConfigFieldsReadOnly = form.CssClassConfigFieldsReadOnly,
            }; 

            result.FieldsToUpdate.AddRange(form.Fields);
            result.ActionsToUpdate.AddRange(form.Actions);
            return result;
        });
    }

    /// <summary>
    /// Turns the provider's download path into a relative URL built from the folder name and file
    /// name only, and tells the client to redirect there. For example, a path ending in
    /// Templates\x.zip gives "../Templates/x.zip".
    /// </summary>
    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static AjaxResult GetTemplateDownloadFile(string strProviderName)
    {                  
        var strOwinFilePath = ConfigSDKTemplate.GetDownloadPath(strProviderName);

        var strFilename = System.IO.Path.GetFileName(strOwinFilePath);
        var di = new System.IO.DirectoryInfo(System.IO.Path.GetDirectoryName(strOwinFilePath));
        var strWebPath = string.Format("../{0}/{1}", di.Name, strFilename);
        return new AjaxResult() { Action = new AjaxResultAction(AjaxResultActionTypes.Redirect, strWebPath) };
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveWebService(FormId formId, FieldNameValue[] formValues)
    {
        return PerformWebMethodAction(() => OnSaveWebService(formId, formValues), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// The form is built by reflection like GetForm, but without its TargetInvocationException
    /// unwrapping, and it must be a FormWebService. Any other type gives an ERROR with an empty
    /// description.
    /// </summary>
    public static PageMethodResult OnSaveWebService(FormId formId, FieldNameValue[] formValues)
    {
        var form = (Activator.CreateInstance(System.Reflection.Assembly.GetAssembly(typeof(FormId)).GetType(formId.FormType), formId.ParentId, formId.Id) as FormModuleConfigurationItem) as FormWebService;
        if (form != null)
        {
            string strError;
            // Validation runs before saving, so providers are saved only when the values pass; the
            // validator's error text goes back as the description.
            var bValid = form.Validate(formValues, out strError);
            if (!bValid) return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = strError };
            form.SaveProviders(formValues);
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = null, StatusDescription = string.Empty };
        }
        return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult DownloadRemoteCLI()
    {
        return PerformWebMethodAction(() => OnDownloadRemoteCLI(), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// Packs the remote command-line tool into a zip under ~/Download/ and returns its relative
    /// URL. The config file is copied into the download folder with the web service URL filled in
    /// and the password emptied. That copy is zipped under flat entry names and then removed again.
    /// </summary>
    public static PageMethodResult OnDownloadRemoteCLI()
    {
        // KernelDirectory is joined by plain concatenation, so it has to end with a separator; for
        // example, "D:\Kernel\" gives "D:\Kernel\CommandLine\".
        string cliDir = ComponentManagerProxy.Instance.GetModuleSettings().KernelDirectory + "CommandLine\\";
        string cliPath = cliDir + "RemoteCLI.exe";
        string cliConfigPath = cliDir + "RemoteCLI.exe.config";

        string zipFilename = "Command Line Tool.zip";
        string readmePath = cliDir + "Readme.txt";

        string virtualDownloadPath = @"~/Download/";
        string zipPath = HttpContextManager.Server.MapPath(virtualDownloadPath + zipFilename);
        // CreateDirectory does nothing when the folder already exists; here it makes sure the
        // download folder is present before the zip is created in it.
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(zipPath));

        // Both the executable and its config must be present, otherwise an ERROR naming the folder
        // is returned; the readme is optional and is added only when found.
        if (!System.IO.File.Exists(cliPath))
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = "The RemoteCLI.exe was not found at "+ cliDir };

        if (!System.IO.File.Exists(cliConfigPath))
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = "The RemoteCLI.exe.config was not found at " + cliDir };


        // set webservice url 
        try 
        { 
            var configDocument = new System.Xml.XmlDocument();
            configDocument.Load(cliConfigPath);

            // The XPath reaches the value element of the named setting in the userSettings
            // section. SelectSingleNode returns null when that element is absent, and the
            // resulting exception lands in the catch below.
            var eaWebServiceUrlNode = configDocument.SelectSingleNode("//configuration/userSettings/RemoteCLI.Properties.Settings/setting[@name='EAWebServiceURL']/value");
            eaWebServiceUrlNode.InnerText = PublicDNSManager.EnsureWebServiceUrl();
            var passwordNode = configDocument.SelectSingleNode("//configuration/userSettings/RemoteCLI.Properties.Settings/setting[@name='Password']/value");
            passwordNode.InnerText = string.Empty;
            // The edited document is saved into the download folder, leaving the config in the
            // kernel folder untouched.
            configDocument.Save(HttpContextManager.Server.MapPath(virtualDownloadPath + "RemoteCLI.exe.config"));
        }
        catch (Exception) 
        {
            // A failure here is only logged; the zip step below still reads the copy from the
            // download folder.
            Logger.LogError("Failed to configure RemoteCLI.exe.config for download.");
        }

        // create zip file 
        var zip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(zipPath);
        // With SharpZipLib, Add calls between BeginUpdate and CommitUpdate are staged and only
        // written when CommitUpdate runs; Close then releases the archive file.
        zip.BeginUpdate();
        // The second argument is the entry name, so every file sits at the archive root whatever
        // its source folder.
        zip.Add(cliPath, "RemoteCLI.exe");
        zip.Add(HttpContextManager.Server.MapPath(virtualDownloadPath + "RemoteCLI.exe.config"), "RemoteCLI.exe.config");
        if (System.IO.File.Exists(readmePath))
        {
            zip.Add(readmePath, "Readme.txt");
        }
        zip.CommitUpdate();
        zip.Close();

        // delete the configured file
        try
        {
            // Errors while deleting the temporary copy are ignored, so the zip URL is still
            // returned.
            System.IO.File.Delete(HttpContextManager.Server.MapPath(virtualDownloadPath + "RemoteCLI.exe.config"));
        }
        catch (Exception) { }


        // The relative URL matches the ~/Download/ virtual folder that zipPath was mapped from.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = "../Download/" + zipFilename, StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveSDKTemplate(UploadedFile uploadedFile)
    {
        return PerformWebMethodAction(() => OnSaveSDKTemplate(uploadedFile), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// The upload is read from the temp path that FileContentsManager gives for the uploaded file's
    /// name, and the installed template's name is returned with the success text. On any exception
    /// the error is logged and its message is passed twice into the error result.
    /// </summary>
    internal static PageMethodResult OnSaveSDKTemplate(UploadedFile file)
    {
        try
        {
            var insertedTemplate = ConfigSDKTemplate.ExtractAndInstall(FileContentsManager.GetTempFilePath(file.FileName));
            return new PageMethodResult(PageMethodStatusTypes.OK, null, Resources.StringTable.FILEUPLOAD_SUCCESS, insertedTemplate.Name);
        }
        catch (Exception ex)
        {
            WebDiagnostics.Current.Logger.LogError("Error extracting and installing SDK template.", WebDiagnostics.Current.Logger.FormatExceptionLogString(ex));
            return new PageMethodResult(PageMethodStatusTypes.Error, null, ex.Message, ex.Message);
        }
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateParametersFromLastEvent(FormId formId, List<ControlTableRowOptions> rows)
    {
        return PerformWebMethodAction(() => OnUpdateParametersFromLastEvent(formId, rows), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// Only event source forms support this; for any other form type the as-cast yields null, and
    /// the resulting NullReferenceException is rethrown by OnModuleAction. Because the lambda
    /// returns a PageMethodResult, the outer OK result carries it as its Result, one level nested.
    /// </summary>
    internal static PageMethodResult OnUpdateParametersFromLastEvent(FormId formId, List<ControlTableRowOptions> rows)
    {
        return OnModuleAction(() =>
        {
            var newRows = (GetForm(formId) as FormEventSource).UpdateParametersFromLastEvent(rows);
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = newRows, StatusDescription = string.Empty };
        });
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Delete(FormId formId)
    {
        return PerformWebMethodAction(() => OnDelete(formId), GetRequiredPermissions(formId));
    }

    /// <summary>
    /// Whatever Delete produces passes through OnModuleAction, so a ModuleConfigurationException
    /// from it becomes an ERROR result.
    /// </summary>
    internal static PageMethodResult OnDelete(FormId formId)
    {
        return OnModuleAction(() => GetForm(formId).Delete());
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult DeleteSDKTemplate(FormId formId)
    {
        var requiredPermissions = GetRequiredPermissions(formId);
        // The == compares array references. It matches because GetRequiredPermissions returns the
        // NoPermissions member itself, and in that case deleting a template still demands
        // EditEventSource.
        if (requiredPermissions == PermissionRequirements.NoPermissions) requiredPermissions = PermissionRequirements.EditEventSource;
        return PerformWebMethodAction(() => OnDeleteSDKTemplate(formId), requiredPermissions);
    }

    internal static PageMethodResult OnDeleteSDKTemplate(FormId formId)
    {
        return OnModuleAction(() => GetForm(formId).Delete());
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Save(FormId formId, FieldNameValue[] formValues)
    {
        return PerformWebMethodAction(() => OnSave(formId, formValues), GetRequiredPermissions(formId));
    }

    /// <summary>
    /// Values are applied to the form before saving, and the same values are passed to Save as
    /// well.
    /// </summary>
    internal static PageMethodResult OnSave(FormId formId, FieldNameValue[] formValues)
    {
        return OnModuleAction(() =>
        {
            var form = GetForm(formId);
            form.UpdateValues(formValues);
            form.Save(formValues);
            // After saving a form whose module has this name, the current identity's
            // TimestampEventProviders is set to the current UTC time. Each link of the chain is
            // null-checked, and a missing identity skips the stamp.
            if (form.Config != null && form.Config.Module != null && form.Config.Module.ModuleName == "OPCConnector")
            {
                var identity = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current;           
                if(identity != null) identity.TimestampEventProviders = DateTime.UtcNow;
            }
            
        });
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveSDKTemplateSettings(FormId formId, string templateName, FieldNameValue[] formValues)
    {
        return PerformWebMethodAction(() => OnSaveSDKTemplateSettings(formId, templateName, formValues), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// The form is always built as a FormEventSource from the ids, so formId.FormType is not
    /// consulted here, and the permission is fixed to EditEventSource.
    /// </summary>
    internal static PageMethodResult OnSaveSDKTemplateSettings(FormId formId, string templateName, FieldNameValue[] formValues)
    {
        return OnModuleAction(() =>
        {
            var form = new FormEventSource(formId.ParentId, formId.Id);
            form.UpdateValues(formValues);
            form.SaveSDKTemplateSettings(templateName, formValues);
        });
    }

    /// <summary>
    /// Runs with handleAllExceptions set, so every failure comes back as an ERROR carrying the
    /// generic internal error text instead of an exception; this includes a null configInfo failing
    /// on its Module access.
    /// </summary>
    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult CheckConfig(int nConfigId)
    {
        // The config is looked up before the permission check because the required permission
        // depends on its configuration type. The inner PerformWebMethodAction result becomes the
        // Result of the outer OK result, and building the Config is done only for the exceptions
        // it may raise.
        return OnModuleAction(() =>
        {
            // check if config is deleted
            ModuleServiceUIInfo configInfo = ModuleManager.GetModuleServiceByConfigId(nConfigId, true);

            // check missing config permissions
            return PerformWebMethodAction(() => OnModuleAction(() => { new Config(configInfo, true); }), GetRequiredPermissions(configInfo.Module.ConfigurationType));                        

        }, true);
    }


    /// <summary>
    /// Finds the form type by its full name in the assembly that holds FormId and calls its
    /// (parentId, id) constructor. Reflection wraps constructor exceptions in
    /// TargetInvocationException, so the inner exception is rethrown; this lets a
    /// ModuleConfigurationException reach OnModuleAction's own catch. A type that does not derive
    /// from FormModuleConfigurationItem comes back as null.
    /// </summary>
    private static FormModuleConfigurationItem GetForm(FormId formId)
    {
        try
        {
            return System.Activator.CreateInstance(System.Reflection.Assembly.GetAssembly(typeof(FormId)).GetType(formId.FormType), formId.ParentId, formId.Id) as FormModuleConfigurationItem;            
        }
        catch (System.Reflection.TargetInvocationException ex)
        {
            throw (ex.InnerException ?? ex);
        }
    }

    /// <summary>
    /// Maps each configuration type to the edit permission for its area; every other value gets
    /// NoPermissions.
    /// </summary>
    private static PermissionRequirement[] GetRequiredPermissions(ConfigurationTypes configType)
    {
        switch (configType)
        {
            case ConfigurationTypes.EventSource:     return PermissionRequirements.EditEventSource;
            case ConfigurationTypes.NotificationChannel:   return PermissionRequirements.EditChannel;
            case ConfigurationTypes.ITAutomation:    return PermissionRequirements.EditITAutomation;
            case ConfigurationTypes.Script:   return PermissionRequirements.EditScriptingHost;
            default:                                 return PermissionRequirements.NoPermissions;
        }
    }

    /// <summary>
    /// Compares the form type name with full type names. Web service and REST API forms share the
    /// event source permission, splitting forms need system settings rights, and an unknown name
    /// gives NoPermissions.
    /// </summary>
    private static PermissionRequirement[] GetRequiredPermissions(FormId formId)
    {        
        if (formId.FormType == typeof(FormEventSource).FullName)            return PermissionRequirements.EditEventSource;
        if (formId.FormType == typeof(FormNotificationChannel).FullName)    return PermissionRequirements.EditChannel;
        if (formId.FormType == typeof(FormITAutomation).FullName)           return PermissionRequirements.EditITAutomation;
        if (formId.FormType == typeof(FormScript).FullName)                 return PermissionRequirements.EditScriptingHost;
        if (formId.FormType == typeof(FormWebService).FullName)             return PermissionRequirements.EditEventSource;
        if (formId.FormType == typeof(FormRestAPI).FullName)                return PermissionRequirements.EditEventSource;
        if (formId.FormType == typeof(FormSplitting).FullName)              return PermissionRequirements.EditSystemSettings;

        return PermissionRequirements.NoPermissions;
    }

    /// <summary>
    /// Adapts a void action: when it completes, an OK PageMethodResult becomes its value, which the
    /// other overload then wraps as the Result of a second OK result.
    /// </summary>
    private static PageMethodResult OnModuleAction(Action action, bool handleAllExceptions = false)
    {
        return OnModuleAction(() => { action(); return new PageMethodResult(PageMethodStatusTypes.OK); }, handleAllExceptions);
    }

    /// <summary>
    /// Returns OK with the action's value as Result. A ModuleConfigurationException is logged and
    /// becomes ERROR with its user message and title. Any other exception is rethrown with its
    /// stack intact unless handleAllExceptions is set; in that case it is logged and the generic
    /// internal error text fills both Result and StatusDescription.
    /// </summary>
    private static PageMethodResult OnModuleAction(WebMethodAction action, bool handleAllExceptions = false)
    {
        try
        {
            object result = action();            
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = result, StatusDescription = string.Empty };
        }
        catch (ModuleConfigurationException ex)
        {
            Logger.LogErrorFormat("Configuration error: {0}", Logger.FormatExceptionLogString(ex));            
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = ex.UserMessage, StatusTitle = ex.UserMessageTitle };
        }
        catch (Exception ex)
        {
            if (!handleAllExceptions) throw;
            Logger.LogErrorFormat("Unexpected configuration error: {0}", Logger.FormatExceptionLogString(ex));            
            return new PageMethodResult()
            {
                Status = "ERROR",
                Result = Resources.UserMessages.ERROR_INTERNAL_ERROR,
                StatusTitle = null,
                StatusDescription = Resources.UserMessages.ERROR_INTERNAL_ERROR
            };
        }
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetScriptLogFile(string strName, int nId)
    {
        return PerformWebMethodAction(() => OnGetScriptLogFile(strName, nId), PermissionRequirements.EditScriptingHost);
    }

    /// <summary>
    /// Asks the scripting host for a log file's content over its config message queue, stores the
    /// content as an attachment under a unique name, and returns that name.
    /// </summary>
    internal static PageMethodResult OnGetScriptLogFile(string strName, int nId)
    {
        var configMessageQueue = ComponentManagerProxy.Instance.GetConfigMessageQueue("ScriptingHost");
        var cfgManager = new ConfigManager();
        cfgManager.RequestTimeout = Evtaria.Web.UI.Controls.ConfigurationControl.ConfigManager.REQUEST_TIMEOUT;
        // Init with the queue must happen before the helper below uses the manager.
        cfgManager.Init(configMessageQueue, true);

        var shConfigHelper = new ScriptingHostConfigHelper(cfgManager);

        string strFileName = "";
        string strFile = shConfigHelper.RequestLogFileContent(strName, nId, out strFileName);

        // Null content means the request failed. LastError is logged when present, and a generic
        // ModuleConfigurationException is thrown, which nothing in this method catches.
        if (strFile == null)
        {
            if (!string.IsNullOrEmpty(shConfigHelper.LastError))
            {
                Logger.LogError("An error occurred retrieved the log file contents: " + shConfigHelper.LastError);
            }
            throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigUnspecifiedGeneralError);
        }            
                
        // The random GUID keeps names unique across calls; for example, a file "host.txt" becomes
        // "host_<guid>.log".
        string virtualFileName = string.Format("{0}_{1}.log", System.IO.Path.GetFileNameWithoutExtension(strFileName), Guid.NewGuid());

        // The content arrives XML-escaped and is decoded before being stored as UTF-8 bytes with
        // the Html content type.
        strFile = Evtaria.Xml.CXMLMessage.DecodeXMLString(strFile);
        Evtaria.DataAccess.EA.FileContentsDataManager.InsertAttachment(System.Text.Encoding.UTF8.GetBytes(strFile), virtualFileName, virtualFileName, Evtaria.FileContentTypes.Html, null);

        // ok for now, the Result is set in the wizard !
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = virtualFileName, StatusDescription = string.Empty };      
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ClearDatabaseRecords(string strTable, string strDateTimeOlderThan)
    {
        return PerformWebMethodAction(() => OnClearDatabaseRecords(strTable, strDateTimeOlderThan), PermissionRequirements.EditSystemSettings);
    }

    /// <summary>
    /// An empty date string leaves dt null, and the delete runs with no cutoff; a non-empty string
    /// that fails to parse returns an error before anything is deleted.
    /// </summary>
    internal static PageMethodResult OnClearDatabaseRecords(string strTable, string strDateTimeOlderThan)
    {
        DateTime? dt = null;
        if (!string.IsNullOrEmpty(strDateTimeOlderThan))
        {
            // The chained assignment stores the parse result in both dt and dtParsed, so the
            // parsed value is what DeleteFromTable receives.
            DateTime? dtParsed = dt = Evtaria.Common.Helper.DateTimeHelper.TryParseDateTime(strDateTimeOlderThan);
            if (!dtParsed.HasValue)
            {
                return new PageMethodResult() { Status = "ERROR", StatusDescription = Resources.StringTable.CONFIG_GENERAL_ERROR_DATETIME };
            }
        }

        ConfigGeneralManager.DeleteFromTable(strTable, dt);

        // Table information is re-read after the delete so the client shows the current state.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusDescription = string.Empty, Result = ConfigGeneralManager.GetTableInfos(DateTimeManager.Create()) };
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ClearDatabaseRecordsAsyncStart(string strTable, string strDateTimeOlderThan)
    {
        return PerformWebMethodAction(() => OnClearDatabaseRecordsAsyncStart(strTable, strDateTimeOlderThan), PermissionRequirements.EditSystemSettings);
    }

    /// <summary>
    /// Uses the same date handling as OnClearDatabaseRecords, but the delete is only started here
    /// rather than run to completion.
    /// </summary>
    internal static PageMethodResult OnClearDatabaseRecordsAsyncStart(string strTable, string strDateTimeOlderThan)
    {
        DateTime? dt = null;
        if (!string.IsNullOrEmpty(strDateTimeOlderThan))
        {
            DateTime? dtParsed = dt = Evtaria.Common.Helper.DateTimeHelper.TryParseDateTime(strDateTimeOlderThan);
            if (!dtParsed.HasValue)
            {
                return new PageMethodResult() { Status = "ERROR", StatusDescription = Resources.StringTable.CONFIG_GENERAL_ERROR_DATETIME };
            }
        }

        // A false return from the start call is reported with the deleting-running headline and
        // text; true yields the deleting-started texts.
        if (!ConfigGeneralManager.DeleteFromTableAsyncStart(strTable, dt))
        {
            return new PageMethodResult() { Status = "ERROR", StatusTitle = Resources.StringTable.CONFIG_GENERAL_ERROR_DELETING_RUNNING_HEADLINE, StatusDescription = Resources.StringTable.CONFIG_GENERAL_ERROR_DELETING_RUNNING_TEXT }; 
        }        

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusTitle = Resources.StringTable.CONFIG_GENERAL_INFO_DELETING_STARTED_HEADLINE, StatusDescription = Resources.StringTable.CONFIG_GENERAL_INFO_DELETING_STARTED_TEXT };
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetDBTablesInfos()
    {
        return PerformWebMethodAction(() => OnGetDBTablesInfos(), PermissionRequirements.EditSystemSettings);
    }

    internal static PageMethodResult OnGetDBTablesInfos()
    {
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = ConfigGeneralManager.GetTableInfos(DateTimeManager.Create()) } ;
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ValidateConnectionAndGetSavedQueries(Evtaria.Models.OMS.ConnectionSettings connection)
    {
        return PerformWebMethodAction(() => OnValidateConnectionAndGetSavedQueries(connection), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// Picks the description whose CultureCode equals the current UI culture name exactly, for
    /// example "de-DE", and otherwise the first entry; an empty list throws on the index access.
    /// </summary>
    private static string GetMessage(List<Evtaria.Models.OMS.StatusDescription> listDescriptions)
    {
        Evtaria.Models.OMS.StatusDescription sd = listDescriptions.FirstOrDefault(s => s.CultureCode.Equals(System.Threading.Thread.CurrentThread.CurrentUICulture.Name));
        if (sd == null)
        {
            sd = listDescriptions[0];
        }
        return sd.Description;
    }

    /// <summary>
    /// On OK the call's Data goes back as Result. Otherwise, status code 5 selects the
    /// unknown-error text, and any other code formats the localized description into the validation
    /// error text.
    /// </summary>
    internal static PageMethodResult OnValidateConnectionAndGetSavedQueries(Evtaria.Models.OMS.ConnectionSettings connection)
    {
        var callResult = Evtaria.Web.UI.Modules.OMS.OMSManager.ValidateConnectionAndGetSavedQueries(connection);
        if (callResult.Status == Evtaria.Models.OMS.CallStatuses.OK)
        {
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusDescription = string.Empty, Result = callResult.Data };
        }
        else
        {
            string msg = callResult.StatusCode == 5 ? Resources.StringTable.CONFIG_OMS_VALIDATION_UNKNOWNERROR :
                string.Format(Resources.StringTable.CONFIG_OMS_VALIDATION_ERROR, GetMessage(callResult.StatusDescriptions));
            return new PageMethodResult() { Status = "ERROR", StatusDescription = msg };
        }
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ValidateConnectionAndGetEventManager(Evtaria.Models.BMCBPPM.ConnectionSettings connection)
    {
        return PerformWebMethodAction(() => OnValidateConnectionAndGetEventManager(connection), PermissionRequirements.EditEventSource);
    }

    /// <summary>
    /// Performs the same culture lookup as the other GetMessage overload, for the second connection
    /// type.
    /// </summary>
    private static string GetMessage(List<Evtaria.Models.BMCBPPM.StatusDescription> listDescriptions)
    {
        Evtaria.Models.BMCBPPM.StatusDescription sd = listDescriptions.FirstOrDefault(s => s.CultureCode.Equals(System.Threading.Thread.CurrentThread.CurrentUICulture.Name));
        if (sd == null)
        {
            sd = listDescriptions[0];
        }
        return sd.Description;
    }

    /// <summary>
    /// Maps results the same way as OnValidateConnectionAndGetSavedQueries, using its own resource
    /// texts.
    /// </summary>
    internal static PageMethodResult OnValidateConnectionAndGetEventManager(Evtaria.Models.BMCBPPM.ConnectionSettings connection)
    {
        var callResult = Evtaria.Web.UI.Modules.BMCBPPM.BPPMManager.ValidateConnectionAndGetEventManager(connection);
        if (callResult.Status == Evtaria.Models.BMCBPPM.CallStatuses.OK)
        {
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusDescription = string.Empty, Result = callResult.Data };
        }
        else
        {
            string msg = callResult.StatusCode == 5 ? Resources.StringTable.CONFIG_BMCBPPM_VALIDATION_UNKNOWNERROR :
                string.Format(Resources.StringTable.CONFIG_BMCBPPM_VALIDATION_ERROR, GetMessage(callResult.StatusDescriptions));
            return new PageMethodResult() { Status = "ERROR", StatusDescription = msg };
        }
    }

    [WebMethod(EnableSession = true), ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveDNS(PublicDNS publicDNS)
    {
        return PerformWebMethodAction(() => OnSaveDNS(publicDNS), PermissionRequirements.EditSystemSettings);
    }

    /// <summary>
    /// SavePublicDNS is forced to true before the manager receives the settings, and the same
    /// object, with that flag set, is returned to the client.
    /// </summary>
    internal static PageMethodResult OnSaveDNS(PublicDNS publicDNS)
    {
        publicDNS.SavePublicDNS = true;
        PublicDNSManager.SetPublicDNS(publicDNS);
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = publicDNS, StatusDescription = string.Empty };
    }

    #endregion
}
