/*
 * Runs the details page for one cloud team, where the user edits its name, description, enabled
 * flag and tenant assignment, and serves static page methods that read and replace the team's
 * remote actions. Page_Init first sets up the tenant selection and then loads the team found by
 * CurrentID into the form, redirecting to the list page when there is no valid id or no team.
 * Action bar postbacks reach RaisePostBackEvent, which sends them to delete or save. Save
 * validates through ValidateCloudTeam, stores the team and its tenants, and reloads the form. The
 * selected tenant ids are buffered in the session in OnPreRender and by BufferSelectedTenants, and
 * the return value of that buffering is read as "tenants changed".
 */
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.CloudTeams;
using Evtaria.Models.Modules;
using Evtaria.Models.RemoteActions;
using Evtaria.Web.Http;
using Evtaria.Web.UI.CloudTeams;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.RemoteActions;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Resources;

namespace Evtaria.Web.UI {
  /// <summary>
  /// Portal page for the management (creating, updating), of remote targets (aka. Cloud Teams).
  /// </summary>
  public class Signl4TeamDetailsPage : TabbedBasePage2, IPostBackEventHandler {
    #region code behind managed elements
    /// <summary>
    /// Holds "1" or "0", written from the team in InitFields; on save only the exact value "1"
    /// makes the team enabled, and any other value disables it.
    /// </summary>
    protected HiddenField HiddenEnabled;
    protected TextBox TextBoxName;
    protected Label LabelExtName;
    protected HtmlGenericControl divTenants;
    protected HtmlGenericControl divLabelTenants;
    protected Label labelTenants;
    /// <summary>
    /// InitTenants hands the validator and the popup, together with labelTenants and divTenants, to
    /// TenantSelectionManager; pcTenants is also the source of the selected tenants on save and in
    /// OnPreRender.
    /// </summary>
    protected GroupedFieldValidator m_ValidateTenants;
    protected PopupControl pcTenants;
    protected TextBox TextBoxDescription;
    #endregion

    #region Properties

    /// <summary>
    /// buttons of the action bar
    /// </summary>
    public enum ActionBarButtons {
      /// <summary>
      /// RaisePostBackEvent parses the postback argument against these names; only DeleteThis and
      /// Save have their own branch there.
      /// </summary>
      Save,
      DeleteThis,
      RemoveAllActions
    }

    /// <summary>
    /// Loaded in InitFields and null until then, or when no team exists for the id; OnSaveClicked
    /// and the name and enabled getters check for null before using it.
    /// </summary>
    private CloudTeamInfo m_CloudTeam = null;

    public override bool DocumentEdgeModeEnabled {
      get { return true; }
    }

    public override bool HideDefaultHeadline {
      get {
        return false;
      }
    }

    /// <summary>
    /// Treats any CurrentID below 1 as no team. For example, CurrentID 0 gives null, and InitFields
    /// then redirects to the list page.
    /// </summary>
    public int? CloudTeamId {
      get {
        if (CurrentID >= 1)
          return CurrentID;
        else
          return null;
      }
    }

    /// <summary>
    /// Returns an empty string until a team is loaded; OnPreRender uses this value as the page
    /// headline.
    /// </summary>
    public string CloudTeamName {
      get { return m_CloudTeam?.Name ?? string.Empty; }
    }

    public bool CloudTeamEnabled {
      get { return m_CloudTeam?.Enabled ?? false; }
    }

    /// <summary>
    /// InitFields sets CanEdit from the user's permission on every call; CanDelete is set only when
    /// a team is loaded and always equals CanEdit, so it stays false when there is no team.
    /// </summary>
    public bool CanEdit { get; set; }
    public bool CanDelete { get; set; }
    #endregion

    protected override PermissionRequirement[] RequiredPermissions {
      get { return PermissionRequirements.EditSignl4Teams; }
    }

    #region page events

    /// <summary>
    /// Tenants are set up before the fields; InitTenants works from CloudTeamId alone, so it does
    /// not depend on the team InitFields loads.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e) {
      InitTenants(CloudTeamId);
      InitFields();
    }

    private void InitFields() {
      CanEdit = ValidatePermission(PermissionTypes.EditCloudTeams, RoleManager.ANY_POSITIVE_SCOPE);
      if (this.CloudTeamId.HasValue) {
        m_CloudTeam = Evtaria.Web.UI.CloudTeams.CloudTeamsManager.GetCloudTeam(this.CloudTeamId.Value);
        // Shows an error when the id has no stored team and redirects; the return keeps the code
        // below from reading a null team.
        if (m_CloudTeam == null) {
          HeaderControl.ShowMessage(this, "InitFields", "Cloud Team not found", "", HeaderTypes.Error);
          UrlManager.Redirect("~/pages/Signl4Teams.aspx");
          return;
        }

        HiddenEnabled.Value = m_CloudTeam.Enabled ? "1" : "0";
        LabelExtName.Text = m_CloudTeam.ExternalName;
        TextBoxName.Text = m_CloudTeam.Name;
        TextBoxDescription.Text = m_CloudTeam.Description;
        CanDelete = CanEdit;
        TextBoxName.Enabled = CanEdit;
        TextBoxDescription.Enabled = CanEdit;
      }
      else {
        UrlManager.Redirect("~/pages/Signl4Teams.aspx");
      }
    }

    private void InitTenants(int? cloudTeamId) {
      TenantSelectionManager.InitTenantSelection(cloudTeamId, EntityTypes.CloudTeam, pcTenants, labelTenants, divTenants, m_ValidateTenants);
      // The tenant ids buffered in the session are cleared only on the first load, so a stale
      // buffer is not compared; postbacks keep the buffer written by the last OnPreRender.
      if (!IsPostBack) {
        TenantSelectionManager.ClearSelectedTenantIDs(Session, EntityTypes.CloudTeam);
      }
    }

    protected override void OnPageLoad(object sender, EventArgs e) {
    }

    protected override void OnPreRender(EventArgs e) {
      HeadLine = CloudTeamName;
      // Save to session as preparation for the saving
      TenantSelectionManager.BufferSelectedTenantIDs(Session, pcTenants, EntityTypes.CloudTeam);
      base.OnPreRender(e);
    }
    #endregion

    #region button handling

    /// <summary>
    /// A callback event handler for a control to raise a post back event for a page that implements 
    /// System.Web.UI.IPostBackEventHandler. See PostBack impelemntation functions in masterpage
    /// </summary>
    /// <param name="strButtonId">id of the control that raised the post back event</param>
    public void RaisePostBackEvent(string strButtonId) {
      // The inner try turns a DbException into MessageMasterNotResponding, rethrows security and
      // WebUI exceptions, ignores ThreadAbortException and wraps anything else as InvalidRequest.
      // The outer catch logs each WebUIException and shows its message in the header.
      // SecurityException is the only one that leaves the method.
      try {
        try {
          ActionBarButtons buttonId;
          // An argument that is not one of the enum names is ignored without any message.
          if (!EnumTryParse(strButtonId, out buttonId)) {
            return;
          }

          // Delete is handled before the validation group runs, so invalid form input never blocks
          // it.
          if (buttonId == ActionBarButtons.DeleteThis) {
            OnDeleteThisClicked();
            return;
          }

          // The "ValidateDetails" group runs here; ValidateCloudTeam validates the same group
          // again before its own checks.
          Page.Validate("ValidateDetails");

          if (buttonId == ActionBarButtons.Save) {
            OnSaveClicked();
            return;
          }
        }
        catch (System.Data.Common.DbException ex) {
          throw new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, ex);
        }
        catch (System.Security.SecurityException) { throw; }
        catch (WebUIException) { throw; }
        catch (System.Threading.ThreadAbortException) { /* do nothing, thread is interrupted because of Response.Redirect etc. */ }
        catch (Exception ex) { throw new WebUIException(WebUIException.MMErrors.InvalidRequest, ex); }

      }
      catch (WebUIException wex) {
        Logger.LogErrorFormat("Unexpected error while handling postback event for button with ID '{1}'. Exception: {0}", Logger.FormatExceptionLogString(wex), strButtonId);
        HeaderControl.ShowMessage(this.Page, "SHWarning", wex.Message, "", HeaderTypes.Error);
      }
    }

    private void OnSaveClicked() {
      if (m_CloudTeam == null || !CanEdit) {
        return;
      }

      string oldName = m_CloudTeam.Name;
      // The typed name is put on the team before validating because ValidateCloudTeam checks
      // team.Name, and it also trims it. The old name is put back if validation fails.
      m_CloudTeam.Name = TextBoxName.Text; // name is changed while user is typing -> to update localization in actionbar

      PageMethodResult result = ValidateCloudTeam(m_CloudTeam);

      if (result.Status != PAGE_METHOD_STATUS_OK) {
        m_CloudTeam.Name = oldName;
        HeaderControl.ShowMessage(this, "OnSaveClicked", result.StatusDescription, StringTable.ERROR_VALIDATION_HEADER_TITLE, HeaderTypes.Error);
        return;
      }

      // The description and enabled flag are copied only after validation has passed.
      m_CloudTeam.Description = TextBoxDescription.Text;
      m_CloudTeam.Enabled = HiddenEnabled.Value == "1";
      // Enabling a team clears its Deleted flag, while disabling it leaves Deleted unchanged.
      if (m_CloudTeam.Enabled) { 
        m_CloudTeam.Deleted = false;
      }

      m_CloudTeam.ResetStatusForAllConfigurations();
      Evtaria.Web.UI.CloudTeams.CloudTeamsManager.UpdateCloudTeam(m_CloudTeam);

      // save tenant
      TenantSelectionManager.SaveTenants(m_CloudTeam.Id, EntityTypes.CloudTeam, pcTenants, false);
      // The return value is read as whether the tenant selection differs from the buffered one.
      // The warning appears only if that is true and the team already has remote actions;
      // otherwise the plain saved message is shown.
      var tenantChanged = TenantSelectionManager.BufferSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, pcTenants, EntityTypes.CloudTeam);
      if (tenantChanged && CloudTeamsManager.GetCloudTeamRemoteActionsCount(m_CloudTeam.Id) > 0) {
        HeaderControl.ShowMessage(this, "OnSaveClicked", UserMessages.WARNING_CLOUD_TEAM_TENANTS_CHANGED, "", HeaderTypes.Warning);
      } else { 
        HeaderControl.ShowMessage(this, "OnSaveClicked", UserMessages.OK_CLOUD_TEAM_SAVED, "", HeaderTypes.OK);
      }
      // After storing the id, InitFields reloads the team from storage, so the form shows the
      // saved values.
      CurrentID = m_CloudTeam.Id;

      InitFields();

    }

    private void OnDeleteThisClicked() {
      // CanDelete is false when no team was loaded, so this also stops a delete without a loaded
      // team.
      if (!CloudTeamId.HasValue || !CanDelete) {
        return;
      }

      CloudTeamsManager.DeleteCloudTeam(CloudTeamId.Value);
      HeaderControl.ShowMessage(Page, "OnDeleteThisClicked", UserMessages.OK_DELETED_LINKED_TEAM, "", HeaderTypes.OK);
      UrlManager.Redirect("Signl4Teams.aspx");
    }

    #endregion

    #region web methods

    /// <summary>
    /// Starts from an "ERROR" result and returns at the first failed check: page validators, a null
    /// team, a name that is empty after trimming, and a name already in use. For example, "  Ops "
    /// is trimmed to "Ops" on the team itself, and it fails if another team is already named "Ops".
    /// Only a result that passes every check gets PAGE_METHOD_STATUS_OK.
    /// </summary>
    internal PageMethodResult ValidateCloudTeam(CloudTeamInfo team) {
      PageMethodResult resultClient = new PageMethodResult { Status = "ERROR", Result = null };

      Page.Validate("ValidateDetails");
      if (!Page.IsValid) {
        resultClient.StatusDescription = BuildValidationErrorMessageString();
        return resultClient;
      }

      if (team == null) {
        Logger.LogError("Error while validating linked team details. The provided details object is null.");
        resultClient.StatusDescription = StringTable.JALROLIO_TEAM_DETAILS_VALIDATION_ERROR;
        return resultClient;
      }

      if (team.Name != null)
        team.Name = team.Name.Trim();

      if (string.IsNullOrEmpty(team.Name)) {
        Logger.LogDebug("Team not valid. The name is empty.");
        resultClient.StatusDescription = StringTable.JALROLIO_TEAM_DETAILS_VALIDATION_EMPTY_NAME;
        return resultClient;
      }

      // check for duplicate team name
      int? nExceptID = team.Id > 0 ? team.Id : (int?)null;
      bool checkTeamName = CloudTeamsManager.CloudTeamNameExists(team.Name, nExceptID);
      if (checkTeamName) {
        Logger.LogDebugFormat("Team not valid. An team with the name '{0}' already exists.", team.Name);
        resultClient.StatusDescription = string.Format(StringTable.JALROLIO_TEAM_DETAILS_VALIDATION_DUPLICATE_NAME_FORMAT, team.Name);
        return resultClient;
      }

      resultClient.Status = PAGE_METHOD_STATUS_OK;
      resultClient.Result = null;
      return resultClient;
    }

    /// <summary>
    /// Gets all remote actions for this cloud team.
    /// </summary>
    /// <param name="nTeamId"></param>
    /// <returns></returns>
    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetRemoteActions(int nTeamId) {
      // Each public page method runs its internal handler through PerformWebMethodAction with the
      // EditSignl4Teams requirement, and the handler returns a PageMethodResult holding the data.
      return PerformWebMethodAction(() => OnGetRemoteActions(nTeamId), PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnGetRemoteActions(int nTeamId) {
      var actions = CloudTeamsManager.GetCloudTeamRemoteActions(nTeamId);

      return new PageMethodResult(PageMethodStatusTypes.OK) { Result = actions };
    }

    /// <summary>
    /// Gets remote actions and tags matching the given "search" string, limited in number
    /// </summary>
    /// <param name="teamId">the id of the cloud team that the RA should be added to</param>
    /// <param name="actionIds">The ids of the remote actions that should also be returned
    /// even when they don't match the list parameters (e.g. to return the RAs already assigned to this cloud team)</param>
    ///<param name="search">raw value from Search control</param>
    /// <returns></returns>
    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetAvailableRemoteActions(int teamId, string search, int[] actionIds) {
      return PerformWebMethodAction(() => OnGetAvailableRemoteActions(teamId, search, actionIds), PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnGetAvailableRemoteActions(int teamId, string search, int[] actionIds) {
      var actions = CloudTeamsManager.GetRemoteActionsAndTagsForCloudTeams(search, actionIds, 20, 20);

      return new PageMethodResult(PageMethodStatusTypes.OK) { Result = actions };
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetAvailableRemoteActionsByTag(int teamId, string tag, int[] actionIds) {
      return PerformWebMethodAction(() => OnGetAvailableRemoteActionsByTag(teamId, tag, actionIds), PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnGetAvailableRemoteActionsByTag(int teamId, string tag, int[] actionIds) {
      var actions = CloudTeamsManager.GetRemoteActionsByTag(tag, actionIds);

      return new PageMethodResult(PageMethodStatusTypes.OK) { Result = actions };
    }

    // sets cloud team remote actions
    // if already user confirmed action don't check for other remote actions, simple save
    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateRemoteActions(int teamId, CloudTeamRemoteActionBasic[] actions, bool confirmed) {
      return PerformWebMethodAction(() => OnUpdateRemoteActions(teamId, actions, confirmed), PermissionRequirements.EditSignl4Teams);
    }

    /// <summary>
    /// When confirmed is false and the list is not empty, it first asks ChannelHostClientManager
    /// whether the remote check can be done. A status of 404 returns a team-not-found error and 401
    /// or 403 returns access denied. Any other failure throws, and the general catch turns that,
    /// like a missing team, into an internal error. If the team has remote actions from another
    /// instance, it returns a Warning with Result "CONFIRM" and does not save. Calling again with
    /// confirmed true, or with a null or empty list, skips these checks and saves at once.
    /// </summary>
    internal static PageMethodResult OnUpdateRemoteActions(int teamId, CloudTeamRemoteActionBasic[] actions, bool confirmed) {
      // when not already confirmed, ask user when there are remote actions from other EA instance going to be replaced by local RAs
      List<CloudTeamRemoteActionBasic> addedActions;
      try {
        if (!confirmed && actions != null && actions.Any()) {
        // first check team setup (Cloud Team remoteActions from other EA instance can not be safly updatet when setup is invalid)
          var team = CloudTeamsManager.GetCloudTeam(teamId);
          if (team == null) {
            throw new ApplicationException(string.Format("Cloud team with Id {0} not found.", teamId));
          }

          var validateTeamResult = ChannelHostClientManager.CloudTeamHasRemoteActionsFromOtherEAInstance(team.Id);
          if (validateTeamResult.Status != CallStatuses.OK) {
            Logger.LogError(string.Format("Error checking Remote actions for team {0} ({1}): {2} ({3})", team.Name, team.Name, validateTeamResult.StatusDescriptions, validateTeamResult.StatusCode));
            switch (validateTeamResult.StatusCode) {
              case 404:
                return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.CLOUD_TEAM_API_RESULT_TEAM_NOT_FOUND };
              case 401:
              case 403:
                return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.CLOUD_TEAM_API_RESULT_ACCESS_DENIED };
              default:
                throw new ApplicationException($"{validateTeamResult.GetStatusDescription()} Code: {validateTeamResult.StatusCode}");
            }
          }

          if (CloudTeamsManager.CloudTeamHasRemoteActionsFromOtherEAInstance(team)) {
            return new PageMethodResult(PageMethodStatusTypes.Warning) { Result = "CONFIRM", StatusDescription = string.Format(UserMessages.CLOUD_TEAMS_CONFIRM_REPLACE_ALL_RAS_FROM_OTHER_EA, team.Name) };
          }
        }
      }
      catch (WebPortalException e) {
        Logger.LogError("Error checking Remote actions: " + Logger.FormatExceptionLogString(e));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = e.Message };
      }
      catch (Exception e) {
        Logger.LogError("Error checking Remote actions: " + Logger.FormatExceptionLogString(e));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR };
      }
      // safe updatet remote actions
      addedActions = CloudTeamsManager.UpdateCloudTeamRemoteActions(teamId, actions?.ToList());
      return new PageMethodResult(PageMethodStatusTypes.OK) { Result = addedActions };
    }

    /// <summary>
    /// Saves the tenants to session to be available on re-loading a page.
    /// </summary>
    /// <param name="tenantIds">ids of the selected tenants</param>
    /// <returns>if succeeded or not</returns>
    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult BufferSelectedTenants(int[] tenantIds) {
      return PerformWebMethodAction(() => {

        // The return value of the buffering call decides the result: true gives a Warning carrying
        // the tenants-changed message, and false gives OK.
        if (TenantSelectionManager.BufferSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, tenantIds, EntityTypes.CloudTeam)) {
          return new PageMethodResult(PageMethodStatusTypes.Warning, UserMessages.WARNING_CLOUD_TEAM_TENANTS_CHANGED);
        }

        return new PageMethodResult(PageMethodStatusTypes.OK);
      });
    }


    #endregion
  }
}
