/*
 * Runs the Active Directory configuration page: it loads sync settings and credentials, saves
 * settings and teams, starts a synchronisation, browses directory entries as a tree, validates
 * domain credentials and switches the authentication mode. Page init only checks permissions and
 * records the application path. Client script calls the static web methods, and each one wraps an
 * internal implementation in PerformWebMethodAction with its permission requirement. Each
 * implementation catches its own exceptions and returns a PageMethodResult whose Status is "ERROR"
 * with a user message, or PAGE_METHOD_STATUS_OK with data. The credentials list held through
 * GetUserCredentials and SetUserCredentials is filled by OnLoadData or OnAddNewTeams, extended by
 * OnAddCredentials and finally handed to ActiveDirectoryManager.SaveSettings by OnSaveSettings, so
 * that order of calls decides which credentials get saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Caching;
using System.Web.Script.Services;
using System.Web.Services;
using Evtaria.Models.Modules;
using Evtaria.Models.Teams;
using Evtaria.Web.UI;
using Evtaria.Web.UI.ActiveDirectory;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Resources;

using ADEntry = Evtaria.Models.ActiveDirectory.ActiveDirectoryEntry;
using ADCredential = Evtaria.Models.ActiveDirectory.ActiveDirectoryCredentials;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.AccessControl;

public partial class ConfigADPage : BasePageSlim
{
    #region Variables

    /// <summary>
    /// Shared by every request in the application domain and used only when a request has no
    /// session. Otherwise each user's list is kept in session state; it is replaced by the out
    /// argument of GetADConfigData and by AddCredentials, and OnSaveSettings passes it to SaveSettings.
    /// </summary>
    private static List<ADCredential> Credentials = new List<ADCredential>();
    /// <summary>
    /// Session key under which GetUserCredentials and SetUserCredentials keep each user's
    /// credential list; both must use the same key or a saved list is never found again.
    /// </summary>
    private const string CREDENTIALS_SESSION_KEY = "ConfigADPage.Credentials";
    private static readonly PageMethodResult ERROR_RESULT_LICENSE = new PageMethodResult { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_CONFIG_WORKLOADMGR_NOT_LICENSED };

    protected ActionButton ButtonSyncFind;
    protected ActionButton ButtonSyncCancel;
    protected ActionButton ButtonSyncSave;

    /// <summary>
    /// Static and overwritten on each page init from Request.ApplicationPath. The static web
    /// methods take the path from their own request instead, as they skip the page init.
    /// </summary>
    private static string m_strVirtualDirectoryPath = string.Empty;
    #endregion

    #region Properties

    /// <summary>
    /// Evaluated afresh on every read against the current identity's user info; nothing is cached.
    /// </summary>
    public bool CanEditSystemSettings
    {
        get { return RoleManager.HasEditSystemSettingsPermissions(MMIdentity.UserInfo); }
    }

    /// <summary>
    /// Needed for inherited pages to hide default headline and display custom one
    /// </summary>
    public override bool HideDefaultHeadline { get { return false; } }

    /// <summary>
    /// Declares a single required component, ADSynchronizer; a new list is built on each read.
    /// </summary>
    protected override List<string> RequiredComponents
    {
        get { return new List<string> { "ADSynchronizer" }; }
    }

    /// <summary>
    /// No base-class permission requirements are declared; access to the page is decided in
    /// OnPageInit with an either-of test instead.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get { return new PermissionRequirement[] { }; }
    }

    /// <summary>
    /// Reads the license restrictions on each access; a missing restrictions object counts as not
    /// enabled rather than throwing.
    /// </summary>
    public bool IsUserRolesEnabled
    {
        get
        {
            LicenseRestrictions lr = LicenseRestrictions.GetLicenseRestrictions();
            return lr != null && lr.IsUserRolesEnabled;
        }
    }

    #endregion

    #region Page Events

    #region Init

    /// <summary>
    /// A user passes if they hold either EditADMappings or ImportAD at system scope; holding
    /// neither triggers RedirectForInsufficientPermissions.
    /// </summary>
    protected override void OnPageInit(EventArgs e)
    {
        if (!RoleManager.ValidatePermissions(MMIdentity.UserInfo, new List<PermissionRequirement>()
        {
            new PermissionRequirement { Type = PermissionTypes.EditADMappings, Scope = ScopeTypes.System },
            new PermissionRequirement { Type = PermissionTypes.ImportAD, Scope = ScopeTypes.System }
        }, RequirementOperation.Or))
        {
            RedirectForInsufficientPermissions();
        }

        // Writes a static field, so the value is shared by every request in the application domain
        // and the last init wins.
        m_strVirtualDirectoryPath = Request.ApplicationPath;
    }

    #endregion

    #region Load

    protected override void OnPageLoad(object sender, EventArgs e)
    {
    }

    #endregion

    #region Pre Render

    protected override void OnPagePreRender(EventArgs e)
    {
    }

    #endregion

    #endregion

    #region WebMethods

    /// <summary>
    /// The gate lets through users who hold either the ImportAD or the EditADMappings requirement
    /// before OnLoadData runs.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult LoadData()
    {
        return PerformWebMethodAction(
            () =>
            {
                return OnLoadData();
            },
            RequirementOperation.Or,
            PermissionRequirements.ImportADOrEditADMappings);
    }

    /// <summary>
    /// perform get data implementation. 
    /// </summary>
    internal static PageMethodResult OnLoadData()
    {
        // Produces the page's configuration data together with the stored credentials and returns
        // the data to the client; the credentials are kept only on the server side through
        // SetUserCredentials.
        try
        {
            Logger.LogDebug("START -- Loading data for page");
            // If the current handler is not a ConfigADPage, the cast yields null and the next line
            // throws, which the catch turns into the generic receiving-data error.
            var pageObject = System.Web.HttpContext.Current.Handler as ConfigADPage;

            var dateTimeManager = pageObject.DateTimeManager;

            // A missing DateTimeManager is created through InitDateTimeManager and read again, so
            // GetADConfigData always gets a non-null manager unless initialisation itself fails.
            if (dateTimeManager == null)
            {
                Logger.LogDebug("reinitializing DateTimeManager");
                pageObject.InitDateTimeManager();
                dateTimeManager = pageObject.DateTimeManager;
            }

            Logger.LogDebug("requesting ADSynchronizer Module");
            // The out argument replaces the user's credentials list with the stored credentials
            // each time the page data is loaded.
            List<ADCredential> loadedCredentials;
            var data = ActiveDirectoryManager.GetADConfigData(dateTimeManager, out loadedCredentials);
            SetUserCredentials(loadedCredentials);

            Logger.LogDebug("received data, sending result to client");
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = data, StatusDescription = string.Empty };
        }
        catch (Exception e)
        {
            // Only the exception message is logged here, not the stack trace that OnSaveSettings
            // writes through FormatExceptionLogString.
            Logger.LogError("ERROR -- Loading data for page");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- Loading data for page");
        }
    }

    /// <summary>
    /// The outer gate accepts either permission, while OnSaveSettings checks each permission
    /// separately, so a user holding only one of them gets a partial save.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SaveSettings(ADSettings settings, List<TeamADInfo> teams)
    {
        return PerformWebMethodAction(
            () =>
            {
                return OnSaveSettings(settings, teams);
            },
            RequirementOperation.Or,
            PermissionRequirements.ImportADOrEditADMappings);
    }

    /// <summary>
    /// Runs in three steps: it saves the settings if the user has EditADMappings, checks the
    /// tenants, then saves the teams if the user has ImportAD. Because the settings are stored
    /// before the tenant check, a tenant failure still leaves the new settings saved. For example,
    /// a user with only EditADMappings gets the settings saved, the teams skipped and an OK result.
    /// </summary>
    internal static PageMethodResult OnSaveSettings(ADSettings settings, List<TeamADInfo> teams)
    {
        try
        {
            Logger.LogDebug("START -- Saving data for page...");

            // 1) Save settings
            if (ValidatePermissions(Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo, new PermissionRequirement { Type = PermissionTypes.EditADMappings, Scope = ScopeTypes.System }))
            {
                // The client does not supply the virtual directory; it is taken from the
                // application path of the current request.
                settings.VirtualDirectoryPath = System.Web.HttpContext.Current.Request.ApplicationPath;

                // Passes the credential list currently held for this user, so the result depends
                // on whether LoadData or AddCredentials has already run in this session.
                Logger.LogDebug("Saving settings...");
                // save ad config data
                if (!ActiveDirectoryManager.SaveSettings(settings, GetUserCredentials()))
                {
                    Logger.LogError("Unable to save AD synchronizer settings");
                    return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_SAVE_SETTINGS };
                }
            }
            else
            {
                Logger.LogDebug("No permissions to save settings");
            }

            // check if all teams have tenants if tenants are needed
            if (TenantManager.IsTenantRequiredForEntity(Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Team))
            {
                // One team whose Tenants is null or empty rejects the whole call; a null teams
                // list makes Any throw, which ends in the generic receiving-data error.
                if (teams.Any(t => t.Tenants == null || !t.Tenants.Any()))
                    return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = StringTable.TENANTS_SELECT_ONE_FOR_EACH_TEAM };
            }

            // 2) Save new teams
            if (ValidatePermissions(Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo, new PermissionRequirement { Type = PermissionTypes.ImportAD, Scope = ScopeTypes.System }))
            {
                // save new teams
                Logger.LogDebug("Adding new teams to synchronize...");
                // Runs only after the tenant check has passed; a false return from SetTeams stops
                // the call with the save-teams error.
                if (!ActiveDirectoryManager.SetTeams(teams))
                {
                    Logger.LogError("ERROR -- Unable to save teams");
                    return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_SAVE_TEAMS };
                }
            }
            else
            {
                Logger.LogDebug("No permissions to import new teams");
            }

            Logger.LogDebug("Returning data...");
            // Success carries no data, only the confirmation message.
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = null, StatusDescription = UserMessages.AD_SETTINGS_SAVED_SUCCESSFULLY };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- Saving and synchronizing data for page:");
            Logger.LogError(Logger.FormatExceptionLogString(e));
            // Any exception, from either save step, is reported to the client with the same
            // receiving-data message.
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- Saving and synchronizing data for page");
        }
    }

    /// <summary>
    /// Same either-of gate as LoadData and SaveSettings.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Synchronize()
    {
        return PerformWebMethodAction(
                () =>
                {
                    return OnSynchronize();
                },
                RequirementOperation.Or,
                PermissionRequirements.ImportADOrEditADMappings);
    }

    /// <summary>
    /// Asks the manager to synchronise. On success it returns the current UTC time, formatted by
    /// the page's DateTimeManager, as the result string, and a failed synchronisation returns
    /// before the handler is touched.
    /// </summary>
    internal static PageMethodResult OnSynchronize()
    {
        try
        {
            Logger.LogDebug("START -- Synchronizing data for page");

            Logger.LogDebug("perform synchronization");
            // sync ad
            if (!ActiveDirectoryManager.Synchronize())
            {
                Logger.LogError("ERROR -- unable to perform synchronization");
                return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_SYNCHRONIZE };
            }


            var pageObject = System.Web.HttpContext.Current.Handler as ConfigADPage;

            var dateTimeManager = pageObject.DateTimeManager;

            if (dateTimeManager == null)
            {
                Logger.LogDebug("reinitializing DateTimeManager");
                pageObject.InitDateTimeManager();
                dateTimeManager = pageObject.DateTimeManager;
            }

            // DateTime.UtcNow is formatted as the moment of this call, not a time reported by the
            // synchronisation.
            var utcDateTimeString = dateTimeManager.GetDateTimeDisplayString(DateTime.UtcNow);

            Logger.LogDebug("returning data");
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = utcDateTimeString, StatusDescription = UserMessages.AD_SYNC_STARTED_SUCCESSFULLY };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- Synchronizing data for page");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- Synchronizing data for page");
        }
    }

    /// <summary>
    /// Unlike the load, save and sync methods, this gate requires ImportAD alone.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult QueryTeams(ADEntry searchRoot, string strSearch)
    {
        return PerformWebMethodAction(
                () =>
                {
                    return OnQueryTeams(searchRoot, strSearch);
                },
                PermissionRequirements.ImportAD);
    }

    /// <summary>
    /// Returns the directory teams under searchRoot that match strSearch, sorted by name. A null
    /// searchRoot is not an error: the call returns OK with an empty list.
    /// </summary>
    internal static PageMethodResult OnQueryTeams(ADEntry searchRoot, string strSearch)
    {
        try
        {
            // Null or empty search text is passed on unchanged; text of only spaces trims down to
            // an empty string.
            if (!string.IsNullOrEmpty(strSearch))
            {
                strSearch = strSearch.Trim();
            }

            Logger.LogDebug("START -- querying teams for synchronization dialog");

            var teams = new List<TeamADInfo>();

            if (searchRoot == null)
            {
                Logger.LogWarn("Nothing to query. Search Root is null.");
            }
            else
            {
                Logger.LogDebug("sending query request to ad synchronizer");

                // query teams
                teams = ActiveDirectoryManager.QueryTeams(searchRoot, strSearch);
                // sort data
                teams.Sort((x, y) => x.Name.CompareTo(y.Name));

                Logger.LogDebug("data received, returning data");
            }

            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = teams, StatusDescription = string.Empty };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- querying teams for synchronization dialog");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- querying teams for synchronization dialog");
        }
    }

    /// <summary>
    /// Requires ImportAD only, even though the call also refreshes the credential list.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult AddNewTeams(List<TeamADInfo> teams)
    {
        return PerformWebMethodAction(
                () =>
                {
                    return OnAddNewTeams(teams);
                },
                PermissionRequirements.ImportAD);
    }

    /// <summary>
    /// Validates the tenants and saves the teams, then reloads the full configuration so the client
    /// gets the final state in one round trip. The reload also resets the user's credential list to
    /// the stored credentials.
    /// </summary>
    internal static PageMethodResult OnAddNewTeams(List<TeamADInfo> teams)
    {
        try
        {
            Logger.LogDebug("START -- adding new teams for synchronization");

            // check if all teams have tenants if tenants are needed
            if (TenantManager.IsTenantRequiredForEntity(Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Team))
            {
                // Same rule as in OnSaveSettings, but here the failure is also logged before
                // returning.
                if (teams.Any(t => t.Tenants == null || !t.Tenants.Any()))
                {
                    Logger.LogError("ERROR -- some teams have no tenant");
                    return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = StringTable.TENANTS_SELECT_ONE_FOR_EACH_TEAM };
                }
            }

            Logger.LogDebug("saving new teams");
            //save teams
            if (!ActiveDirectoryManager.SetTeams(teams))
            {
                Logger.LogError("ERROR -- unable to save teams");
                return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_SAVE_TEAMS };
            }

            // retrieve final config data
            var pageObject = System.Web.HttpContext.Current.Handler as ConfigADPage;

            var dateTimeManager = pageObject.DateTimeManager;

            // Unlike OnLoadData and OnSynchronize, this reinitialisation path writes no log entry;
            // the behaviour is otherwise identical.
            if (dateTimeManager == null)
            {
                pageObject.InitDateTimeManager();
                dateTimeManager = pageObject.DateTimeManager;
            }

            Logger.LogDebug("recieving data");
            // Reloads the configuration after the teams are saved, so the client gets the final
            // state and the user's credentials list is refreshed as well.
            List<ADCredential> loadedCredentials;
            var data = ActiveDirectoryManager.GetADConfigData(dateTimeManager, out loadedCredentials);
            SetUserCredentials(loadedCredentials);
            // Null data is only logged as a warning; the call still returns OK with a null result.
            if (data != null)
            {
                Logger.LogDebugFormat("received data: #{0}", data.ToString());
            }
            else { Logger.LogWarn("Retrieved empty dataset! Nothing to display here."); }

            Logger.LogDebug("returning data to client");
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = data, StatusDescription = string.Empty };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- adding new teams for synchronization");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- adding new teams for synchronization");
        }
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetADRootEntries()
    {
        return PerformWebMethodAction(
                () =>
                {
                    return OnGetADRootEntries();
                },
                PermissionRequirements.ImportAD);
    }

    /// <summary>
    /// Fetches the top-level directory entries and returns them as tree nodes with the client icon;
    /// a null list from the manager yields an empty tree, not an error.
    /// </summary>
    internal static PageMethodResult OnGetADRootEntries()
    {
        try
        {

            Logger.LogDebug("START -- getting AD root entries for synchronize dialog");

            Logger.LogDebug("requesting AD synchronizer");
            List<ADEntry> entries = ActiveDirectoryManager.GetADRootEntries();

            // The value assigned later is a deferred iterator, so the nodes are built only when
            // the result is enumerated after this method returns, outside this try/catch.
            IEnumerable<zTreeNode> data;
            if (entries != null)
            {
                Logger.LogDebugFormat("received data: {0}", entries.Count);
                foreach (var entry in entries)
                {
                    Logger.LogDebugFormat("\t- Forest: {0} - Domain: {1} - Guid: {2} - Name: {3} - DistName: {4}", entry.Forest, entry.Domain, entry.Guid, entry.Name, entry.DistinguishedName);
                }
            }
            else { Logger.LogWarn("Retrieved empty dataset! Nothing to display here."); }

            Logger.LogDebug("creating treelist from data");
            // create tree from item list
            data = GetTreeFromADItem(entries, "../images/stylized/clients_16.png");

            Logger.LogDebug("returning data to client");
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = data, StatusDescription = string.Empty };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- getting AD root entries for synchronize dialog");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- getting AD root entries for synchronize dialog");
        }
    }

    /// <summary>
    /// This creates a tree nodes to find 
    /// the AD entries.
    /// </summary>
    private static IEnumerable<zTreeNode> GetTreeFromADItem(List<ADEntry> adEntries, string imageUrl)
    {
        // A null list gives an empty sequence instead of throwing, which lets callers pass the
        // manager's result on unchecked.
        if (adEntries == null)
            yield break;

        // Each entry becomes one node marked isParent so the tree shows it as expandable. Its id
        // is the entry's Guid string, and model carries the whole entry, matching the id and model
        // parameters that GetADNodes takes.
        foreach (var adEntry in adEntries)
            yield return new zTreeNode()
            {
                id = adEntry.Guid.ToString(),
                isParent = true,
                name = adEntry.Name,
                model = adEntry,
                icon = imageUrl
            };
    }

    /// <summary>
    /// Forwards only model to OnGetADNodes; the gate requires ImportAD.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetADNodes(string id, ADEntry model)
    {
        return PerformWebMethodAction(
                () =>
                {
                    return OnGetADNodes(model);
                },
                PermissionRequirements.ImportAD);
    }

    /// <summary>
    /// Returns the child entries of the given directory entry as tree nodes, using the folder icon
    /// instead of the root icon that OnGetADRootEntries uses.
    /// </summary>
    internal static PageMethodResult OnGetADNodes(ADEntry model)
    {
        try
        {
            Logger.LogDebug("START -- getting AD entries from node for synchronize dialog");

            Logger.LogDebug("requesting AD Synchronizer");
            List<ADEntry> entries = ActiveDirectoryManager.GetADEntries(model);

            IEnumerable<zTreeNode> data;
            if (entries != null)
            {
                Logger.LogDebugFormat("received data: #{0}", entries.Count);
                foreach (var entry in entries)
                {
                    Logger.LogDebugFormat("\t- Forest: {0} - Domain: {1} - Guid: {2} - Name: {3} - DistName: {4}", entry.Forest, entry.Domain, entry.Guid, entry.Name, entry.DistinguishedName);
                }
            }
            else { Logger.LogWarn("Retrieved empty dataset! Nothing to display here."); }

            Logger.LogDebug("creating treelist from data");

            // create tree from item list
            data = GetTreeFromADItem(entries, "../images/stylized/folder_closed_16.png");

            Logger.LogDebug("returning data to client");
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = data, StatusDescription = string.Empty };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- getting AD entries from node for synchronize dialog");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- getting AD entries from node for synchronize dialog");
        }
    }

    /// <summary>
    /// Requires EditADMappings, the same permission OnSaveSettings needs before it saves the
    /// credentials collected here.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult AddCredentials(string strDistName, string strAccountName, string strPassword, bool useTls)
    {
        return PerformWebMethodAction(
                () =>
                {
                    return OnAddCredentials(strDistName, strAccountName, strPassword, useTls);
                },
                PermissionRequirements.EditADMappings);
    }

    /// <summary>
    /// Checks the entered credentials against the directory first. Only a valid credential is
    /// merged into the user's held list, which is then sorted by Domain, stored back and returned
    /// in client form.
    /// </summary>
    internal static PageMethodResult OnAddCredentials(string strDistName, string strAccountName, string strPassword, bool useTls)
    {
        try
        {
            Logger.LogDebug("START -- saving new domain credentials");
            // The password is deliberately left out of this log line; only the DistName, the
            // account name and the TLS flag are written.
            Logger.LogDebugFormat("credentials to save: DistName - {0} | AccountName - {1} | TLS - {2}", strDistName, strAccountName, useTls);

            Logger.LogDebug("validating credentials");
            // check credentials
            ADCredential newCreds = ActiveDirectoryManager.ValidateCredentials(strDistName, strAccountName, strPassword, useTls);
            if (!newCreds.IsValid)
            {
                Logger.LogWarn("WARNING -- entered credentials are invalid");
                // Invalid credentials get both a description and a title, so the client can show a
                // titled message.
                return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_INVALID_CREDENTIALS, StatusTitle = UserMessages.ERROR_AD_INVALID_CREDENTIALS_TITLE };
            }

            Logger.LogDebug("entered credentials are valid");
            // Starts from the user's current credentials list, or the manager's stored credentials
            // when none is held, then publishes the merged list as the user's list.
            List<ADCredential> credentialOverall = GetUserCredentials();

            // A credential is identified by the pair of DistName and AccountName. Re-entering the
            // pair with a new password removes the old entry, adds the new one and leaves the
            // count unchanged: a list holding (DC=a, admin) stays at one entry for DC=a with
            // admin.
            var currentCred = credentialOverall.FirstOrDefault(c => c.DistName == newCreds.DistName && c.AccountName == newCreds.AccountName);
            if (currentCred != null)
                credentialOverall.Remove(currentCred);

            credentialOverall.Add(newCreds);
            // A null Domain on the left-hand item throws here and ends in the receiving-data
            // error.
            credentialOverall.Sort((x, y) => (x.Domain.CompareTo(y.Domain)));

            // The user's list is only replaced in memory; nothing is persisted until SaveSettings
            // runs.
            SetUserCredentials(credentialOverall);

            Logger.LogDebug("returning data to client");
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = ADCredentials.FromActiveDirectoryCredentials(credentialOverall) };
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- saving new domain credentials");
            Logger.LogError(e.Message);
            return new PageMethodResult() { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_RECEIVING_DATA };
        }
        finally
        {
            Logger.LogDebug("END -- saving new domain credentials");
        }
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SetAuthenticationMode(AuthenticationModes mode)
    {
        return PerformWebMethodAction(
                () =>
                {
                    return SetAuthenticationModeAction(mode);
                },
                PermissionRequirements.EditADMappings);
    }

    /// <summary>
    /// Sets the authentication mode for the current application path. On success it returns a
    /// redirect URL, "Login.aspx", or null when the signed-in user's current authentication type
    /// already fits the new mode, so no new login is needed.
    /// </summary>
    internal static PageMethodResult SetAuthenticationModeAction(AuthenticationModes mode)
    {
        try
        {
            Logger.LogDebug("START -- set authentication mode");
            Logger.LogDebugFormat("authentication mode to set: {0} - {1}", (int)mode, mode.ToString());
            if (ActiveDirectoryManager.SetAuthenticationMode(System.Web.HttpContext.Current.Request.ApplicationPath, mode))
            {
                string strRedirectUrl = "Login.aspx";
                var principal = System.Web.HttpContext.Current.User as Evtaria.Web.Security.EnterpriseAlert.MMPrincipal;
                if (principal != null)
                {
                    var currentAuthenticationType = principal.AuthType;
                    // The && pairs bind tighter than ||, so this reads as two pairs. For example,
                    // ActiveDirectory with Windows gives null, while ActiveDirectory with None
                    // keeps "Login.aspx".
                    if (currentAuthenticationType == Evtaria.Web.Security.EnterpriseAlert.MMPrincipal.AuthenticationType.ActiveDirectory && mode == AuthenticationModes.Windows ||
                        currentAuthenticationType == Evtaria.Web.Security.EnterpriseAlert.MMPrincipal.AuthenticationType.Custom && mode == AuthenticationModes.None)
                    {
                        strRedirectUrl = null;
                    }
                }

                return new PageMethodResult { Status = PAGE_METHOD_STATUS_OK, Result = strRedirectUrl, StatusDescription = UserMessages.OK_AD_SET_AUTHENTICATION_MODE };
            }

            Logger.LogDebug("ERROR -- set authentication mode");
        }
        catch (Exception e)
        {
            Logger.LogError("ERROR -- set authentication mode");
            Logger.LogError(e.Message);
        }
        finally
        {
            Logger.LogDebug("END -- set authentication mode");
        }
        // Reached when SetAuthenticationMode returns false or anything in the try throws; both
        // cases give the same error result.
        return new PageMethodResult { Status = "ERROR", Result = null, StatusDescription = UserMessages.ERROR_AD_SET_AUTHENTICATION_MODE };
    }

    /// <summary>
    /// Without an HTTP context or session, the static list shared by all requests is returned. When
    /// the session holds no list under the key, the manager's stored credentials are returned, and
    /// they are not written to the session here.
    /// </summary>
    private static List<ADCredential> GetUserCredentials()
    {
        var context = System.Web.HttpContext.Current;
        if (context == null || context.Session == null)
            return Credentials;
        return context.Session[CREDENTIALS_SESSION_KEY] as List<ADCredential> ?? ActiveDirectoryManager.GetCredentials();
    }

    /// <summary>
    /// Mirrors GetUserCredentials: the list goes to the session when one exists, otherwise it
    /// replaces the static list for all requests.
    /// </summary>
    private static void SetUserCredentials(List<ADCredential> credentials)
    {
        var context = System.Web.HttpContext.Current;
        if (context == null || context.Session == null)
            Credentials = credentials;
        else
            context.Session[CREDENTIALS_SESSION_KEY] = credentials;
    }


    #endregion

}
