/*
 * Backs the system-settings page, which requires EditSystemSettings. It has sections for database
 * logging, attachments, logging, data splitting and the public DNS name. Each section exposes JSON
 * strings that the page script reads at render time, plus a static page method that hands an
 * internal On… handler to PerformWebMethodAction as a delegate. The database section does the most
 * work: it merges the submitted DSN with the stored one, checks that web.config can be written and
 * that the new database answers a query, stores the values in the "Internal Log Manager" module
 * configuration, and finally writes the connection string into web.config.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common;
using Evtaria.Database;
using Evtaria.MessageQueuing;
using Evtaria.Models.OperationsModule;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using EAPortal.controls;


public partial class pages_ConfigExtra : BasePageSlim
{
    /// <summary>
    /// Dialog control for registering the public DNS name, declared for the page markup.
    /// </summary>
    protected PublicDNSRegister m_publicDNSRegDialog; 
    protected Label Label1;
    protected Label Label2;
    protected Label Label19;
    protected Label Label20;
    protected Label Label5;
    protected Label Label6;
    protected Label Label7;
    protected Label Label8;
    protected Label Label9;
    protected Label Label14;
    protected Label Label16;
    protected Label Label3;
    protected Label Label12;
    protected Label Label4;
    protected Label Label10;
    protected Label Label13;
    protected Label Label11;
    protected Label Label15;
    protected Label Label17;
    protected Label Label18;

    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return Evtaria.Web.UI.Roles.PermissionRequirements.EditSystemSettings;
        }
    }

    #region events

    /// <summary>
    /// The lifecycle overrides are empty. The page's data comes from the JSON properties read by
    /// the markup and from the page methods below.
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
    #endregion events

    #region Section Database

        #region methods

    //no [WebMethod]
    public string GetJsSettingsDb()
    {
        // Serializes the current database settings so the client form can be prefilled.
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        return serializer.Serialize(ConfigGeneralManager.GetSettingsDb());
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateDatabaseSettings(FieldNameValue[] formValues)
    {
        // The handler is not called here. It is passed as a delegate, so PerformWebMethodAction
        // decides when and how it runs.
        return PerformWebMethodAction(delegate() { return OnUpdateDatabaseSettings(formValues); },true);
    }

    internal static PageMethodResult OnUpdateDatabaseSettings(FieldNameValue[] formValues)
    {
        // Database settings are stored in the configuration of the "Internal Log Manager" module.
        // The submitted fields are then packed into a dictionary keyed by field name, and
        // ToDictionary throws if the same name appears twice.
        Config config = new Config(ModuleManager.GetModule("Internal Log Manager"));

        //pack values in dictionary
        Dictionary<string, object> values = formValues.ToDictionary(f => f.Name, f => (object)f.Value);
        // Stays null unless a DBLoggingDSN field was submitted. While it is null, both the
        // connection check and the web.config write are skipped.
        string connString = null;
        //if we processed a connectionstring write it back via additional method
        object oConnString;
        if (values.TryGetValue("DBLoggingDSN", out oConnString))
        {
            connString = oConnString != null ? oConnString.ToString() : null;
            ConfigField field;
            if (config.Fields.TryGetValue("DBLoggingDSN",out field))
            {
               // Merges the stored DSN with the submitted one. The returned string replaces the
               // submitted value in the dictionary, so the merged string is what gets verified,
               // stored and written to web.config. If the config has no DBLoggingDSN field, the
               // submitted string is used unchanged.
               connString = ConfigGeneralManager.UpdateAndUnmaskConnectionString(field?.Value,connString);
                values["DBLoggingDSN"] = connString;
            }
        }

        try
        {
            if (!string.IsNullOrEmpty(connString))
            {
                // Verification runs before InsertOrUpdate, so an unreachable database or an
                // unwritable web.config stops the request before any setting is stored.
                VerifyDatabaseConnection(connString);
            }

            //set values
            config.InsertOrUpdate(values, false, null, TimeSpan.FromSeconds(60.0));
            if (!string.IsNullOrEmpty(connString))
                {
                // web.config is rewritten only after the module configuration has been updated.
                SaveDatabaseConnection(connString);
                }

        }
        catch (System.Data.DataException ex)
        {
            // DataException comes from VerifyDatabaseConnection when the test query fails. It is
            // logged and returned to the client as an ERROR result. Exceptions of other types are
            // not caught here.
            WebDiagnostics.Current.HandleException(ex, WebExceptionLevel.Error, WebExceptionFlags.WriteToLog);
            return new PageMethodResult() { Status = "ERROR", StatusDescription = Resources.UserMessages.HEADER_TEXT_CONFIG_DB_ACCESS };
        }
        catch (ConfigurationException ex)
        {
            // Catches the ConfigurationErrorsException, a subclass of ConfigurationException, that
            // is thrown when web.config cannot be opened, checked or saved.
            WebDiagnostics.Current.HandleException(ex, WebExceptionLevel.Error, WebExceptionFlags.WriteToLog);
            return new PageMethodResult() { Status = "ERROR", StatusDescription = Resources.UserMessages.HEADER_TEXT_WEBCONFIG_ACCESS };
        }
        catch (ModuleConfigurationException ex)
        {
            WebDiagnostics.Current.HandleException(ex, WebExceptionLevel.Error, WebExceptionFlags.WriteToLog);
            // Module configuration errors are reported with the module's own user message instead
            // of a fixed text.
            return new PageMethodResult() { Status = "ERROR", StatusDescription = ex.UserMessage };
        }

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusDescription = string.Empty };
    }

    /// <summary>
    /// Writes the connection string into the ConnectionStringMMXSPODBC entry of the
    /// application-root web.config. The file is saved only when the value differs, so an unchanged
    /// DSN does not rewrite it. Any failure is wrapped in ConfigurationErrorsException, including a
    /// missing entry, which makes the indexer return null and the property access throw.
    /// </summary>
    private static void SaveDatabaseConnection(string strConnectionString)
    {
        try
        {
            // Get the web.config file.
            Configuration configFile = WebConfigurationManager.OpenWebConfiguration("~");
            if (configFile.ConnectionStrings.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString != strConnectionString)
            {
                configFile.ConnectionStrings.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString = strConnectionString;                
                configFile.Save();
            }
        }
        catch (Exception ex)
        {
            throw new ConfigurationErrorsException("Could not save web.config", ex);
        }
    }
    /// <summary>
    /// Checks in two stages. First, when the DSN differs from web.config, the file is opened for
    /// writing and closed at once. File.OpenWrite does not truncate, so this proves the file is
    /// writable without changing it. Second, a query runs against the new connection; a null reader
    /// counts as failure, and any error is rethrown as DataException.
    /// </summary>
    private static void VerifyDatabaseConnection(string strConnectionString)
    {
        try
        {
            // Get the web.config file.
            Configuration configFile = WebConfigurationManager.OpenWebConfiguration("~");
            if (configFile.ConnectionStrings.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString != strConnectionString)
            {
                // We can't do a real transaction here, but we want to check if we can save the web.config.
                using (System.IO.FileStream fs = System.IO.File.OpenWrite(configFile.FilePath))
                {
                    fs.Close();
                }
            }
        }
        catch (Exception ex)
        {
            throw new ConfigurationErrorsException("Could not save web.config", ex);
        }

        #region new connectionstring

        try
        {
            // A fixed single-row query is used only to see whether the connection and table
            // answer.
            using (OdbcDataReader reader = new DatabaseHelper(strConnectionString).ExecuteSQLQuery("SELECT ID FROM MMPROFILES WHERE ID = 1", true))
            {
                if (reader == null)
                    throw new Exception();
            }
        }
        catch (Exception ex)
        {
            throw new DataException(@"Could not access database", ex);
        }
        #endregion

    }
    #endregion methods

    #region variables
    public string DBMaintenanceHeaderClearOlderThan
    {
        get
        {
            // Inserts the date-time pattern into the table header text so users see the expected
            // input format.
            return string.Format(Resources.StringTable.PAGE_TABLEHEADERS_CLEAR_OLDER_THAN, Resources.StringTable.DATE_TIME_PATTERN);
        }
    }

    public string JSTableInfos
    {
        get
        {
            // Table information is formatted with the page's DateTimeManager.
            return new JavaScriptSerializer().Serialize(ConfigGeneralManager.GetTableInfos(DateTimeManager));
        }
    }

    #endregion Variables
    #endregion  Section Database

    #region Section Attachments

    public string GetJsSettingsAttachments()
    {
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        // Serializes the current attachment settings for the client form.
        return serializer.Serialize(ConfigGeneralManager.GetSettingsAttachments());
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateAttachmentSettings(FieldNameValue[] formValues)
    {
        return PerformWebMethodAction(delegate() { return OnUpdateAttachmentSettings(formValues); },true);
    }


    internal static PageMethodResult OnUpdateAttachmentSettings(FieldNameValue[] formValues)
    {
        // Stores attachment settings in the same module configuration as the database settings,
        // using the default InsertOrUpdate overload. There is no verification step and no catch,
        // so errors reach PerformWebMethodAction.
        Config config = new Config(ModuleManager.GetModule("Internal Log Manager"));

        //pack values in dictionary
        Dictionary<string, object> values = formValues.ToDictionary(f => f.Name, f => (object)f.Value);

        //set values
        config.InsertOrUpdate(values);

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusDescription = string.Empty };
    }
    #endregion Section Attachments

    #region Section Logging

    #region variables
    public string LabelLogsPath
    {
        get
        {
            // The root log path is wrapped in <b> tags before formatting, so the result contains
            // HTML and is meant for markup output.
            return string.Format(Resources.StringTable.CONFIG_GENERAL_LOG_PATH, "<b>" + ConfigGeneralManager.GetRootLogsPath() + "</b>");
        }
    }

    public string JsNcLogItems
    {
        get
        {
            // Each Js…LogItems property returns the list for its category as JSON. It returns "[]"
            // when LogItems is null or has no entry for that category.
            if (LogItems != null)
                if (LogItems.Keys.Any(k => k == InfoLogItemTypes.NotificationChannel))
                    return new JavaScriptSerializer().Serialize(LogItems[InfoLogItemTypes.NotificationChannel]);
            return "[]";
        }
    }

    public string JsEsLogItems
    {
        get
        {
            if (LogItems != null)
                if (LogItems.Keys.Any(k => k == InfoLogItemTypes.EventSource))
                    return new JavaScriptSerializer().Serialize(LogItems[InfoLogItemTypes.EventSource]);
            return "[]";
        }
    }

    public string JsCoreServices
    {
        get
        {
            if (LogItems != null)
                if (LogItems.Keys.Any(k => k == InfoLogItemTypes.CoreServices))
                    return new JavaScriptSerializer().Serialize(LogItems[InfoLogItemTypes.CoreServices]);
            return "[]";
        }
    }

    public string JsITAutomation
    {
        get
        {
            if (LogItems != null)
                if (LogItems.Keys.Any(k => k == InfoLogItemTypes.ITAutomation))
                    return new JavaScriptSerializer().Serialize(LogItems[InfoLogItemTypes.ITAutomation]);
            return "[]";
        }
    }

    /// <summary>
    /// Filled lazily by LogItems. The four Js… properties share it, so GetLogItems runs once per
    /// page instance unless it returns null.
    /// </summary>
    private Dictionary<InfoLogItemTypes, List<InfoLogItem>> m_dictLogItems; //do not set directly always use funcion

    public Dictionary<InfoLogItemTypes, List<InfoLogItem>> LogItems
    {
        get
        {
            if (m_dictLogItems == null) //try to init list if this is the first access
                m_dictLogItems = ConfigGeneralManager.GetLogItems();
            return m_dictLogItems;
        }
    }
    #endregion variables

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateLoggingSettings(InfoLogItemUpdate[] logItems, LogCleanerConfig cleanerConfig)
    {
        return PerformWebMethodAction(delegate() { return OnUpdateLoggingSettings(logItems, cleanerConfig); },true);
    }

    internal static PageMethodResult OnUpdateLoggingSettings(InfoLogItemUpdate[] logItems, LogCleanerConfig cleanerConfig)
    {
        // The cleaner configuration is applied before the log items. If UpdateLogItems throws, the
        // cleaner change has already been applied.
        OperationsModuleManager.UpdateLogCleanerConfig(cleanerConfig);
        ConfigGeneralManager.UpdateLogItems(logItems);

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, StatusDescription = string.Empty };
    }

    public string GetJsLogCleanerConfig()
    {
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        // Only the Data part of the cleaner configuration is sent to the client.
        return serializer.Serialize(OperationsModuleManager.GetLogCleanerConfig().Data);

    }

    #endregion Section Logging

    #region Section Data Splitting

        #region Vars

    public string JsDataSplitting
    {
        get
        {
            // A FormSplitting built with its parameterless constructor supplies the form
            // definition and its current values.
            Form data = new FormSplitting();
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(data);
        }
    }

        #endregion Vars

        #region Methods

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveSplitting(FormId formId, FieldNameValue[] formValues)
    {
        return PerformWebMethodAction(delegate() { return OnSaveSplitting(formId, formValues); },true);
    }

    internal static PageMethodResult OnSaveSplitting(FormId formId, FieldNameValue[] formValues)
    {
        // The concrete form type is resolved by the name the client sends in formId.FormType,
        // looked up in the assembly that defines FormId, and created with its parameterless
        // constructor. The same values are then applied to the form before it is saved.
        FormSplitting data = Activator.CreateInstance(Assembly.GetAssembly(typeof(FormId)).GetType(formId.FormType)) as FormSplitting;
        data.UpdateValues(formValues);

        data.Save(formValues);


        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = null, StatusDescription = string.Empty };
    }


        #endregion Methods
    #endregion Section Data Splitting

    #region Section Web App DNS Register

        #region Vars

    public string JsDataPublicDNS
    {
        get
        {
            // EnsurePublicDNS supplies the DNS name; only that property is set on the object sent
            // to the client.
            string dns = PublicDNSManager.EnsurePublicDNS();
            PublicDNS data = new PublicDNS() { DNS = dns };

            return new JavaScriptSerializer().Serialize(data);
        }
    }

        #endregion Vars

        #region Methods

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveDNS(PublicDNS publicDNS)
    {
        return PerformWebMethodAction(delegate() { return OnSaveDNS(publicDNS); },true);
    }

    internal static PageMethodResult OnSaveDNS(PublicDNS publicDNS)
    {
        // All write flags are forced on regardless of what the client sent. Saving therefore
        // always updates dashboard, mobile API and web app URLs and persists the DNS name, and the
        // updated object is returned as Result.
        publicDNS.WriteDashboardUrls = true;
        publicDNS.WriteMobileApiUrls = true;
        publicDNS.WriteWebAppUrls = true;
        publicDNS.SavePublicDNS = true;

        PublicDNSManager.SetPublicDNS(publicDNS);

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = publicDNS, StatusDescription = string.Empty };
    }

        #endregion Methods

    #endregion Section Web App DNS Register
}
