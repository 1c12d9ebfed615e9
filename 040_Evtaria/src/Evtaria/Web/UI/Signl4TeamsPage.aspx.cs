/*
 * Runs the cloud team list page, whose data comes through static page methods that load the team
 * overview and delete chosen teams, each checked against the EditSignl4Teams permission. The page
 * also builds the action bar. Init registers the client call that sets it up, Load adds
 * LinkCloudTeams to the current button list, and PreRender writes that list as a startup script
 * call.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.AccessControl;
using Evtaria.Models.CloudTeams;
using Evtaria.Models.Modules;
using Evtaria.Models.Schedules;
using Evtaria.Models.Tenants;
using Evtaria.Web.UI.CloudTeams;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Services;
using Evtaria.Web.UI;

namespace Evtaria.Web.UI {
  public class Signl4TeamsPage : BasePageSlim {
    #region Member fields

    /// <summary>
    /// Caches the computed flag for the lifetime of this page instance, so tenants are read at most
    /// once per request.
    /// </summary>
    private bool? _TenantSelectionRequired = null;

    #endregion

    public override bool DocumentEdgeModeEnabled {
      get { return true; }
    }

    public override bool HideDefaultHeadline {
      get { return false; }
    }

    protected override PermissionRequirement[] RequiredPermissions {
      get { return PermissionRequirements.EditSignl4Teams; }
    }


    public bool TenantSelectionRequired {
      get {
        if(_TenantSelectionRequired == null) {
          List<TenantInfo> tenants = Evtaria.DataAccess.EA.Tenants.TenantDataManager.GetTenants();
          bool bTenantForEntityIsRequired = TenantManager.IsTenantRequiredForEntity(EntityTypes.CloudTeam);
          // True only when at least one tenant exists, unless exactly one exists and cloud teams
          // require a tenant. For example, one tenant that is required gives false, one tenant
          // that is not required gives true, and no tenants gives false.
          _TenantSelectionRequired = tenants != null && tenants.Count > 0 && !(bTenantForEntityIsRequired && tenants.Count == 1);
        }
        return (bool)_TenantSelectionRequired;
      }
    }

    #region Page Method Functions

    protected override void OnPageInit(EventArgs e) {

      InitActionBar();
    }

    protected override void OnPageLoad(object sender, EventArgs e) {
      // Adds LinkCloudTeams without clearing the buttons that are already listed.
      SetActionBar(ActionBarButtons.LinkCloudTeams, false);
    }

    protected override void OnPagePreRender(EventArgs e) {
      UpdateActionBar();
    }

    #region web methods

    #region public

    ///<summary>
    ///Loads all local cloud teams, containing local configurations
    ///</summary>
    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult LoadCloudTeams() {

      return PerformWebMethodAction(OnLoadCloudTeams, PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnLoadCloudTeams() {
      List<CloudTeamUIOverviewInfo> cloudTeams = CloudTeamsManager.GetCloudTeamOverviewInfos();
      return new PageMethodResult(PageMethodStatusTypes.OK) { Result = cloudTeams };
    }

    /// <summary>
    /// Deletes the given cloud teams from database
    /// </summary>
    /// <param name="cloudTeamIds"></param>
    /// <returns></returns>
    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Delete(List<int> cloudTeamIds) {
      
      return PerformWebMethodAction(() => 
        OnDelete(cloudTeamIds), PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnDelete(List<int> cloudTeamIds) {
      CloudTeamsManager.DeleteCloudTeams(cloudTeamIds);
      // After deleting, the result holds the list from GetLinkedLocalCloudTeams together with the
      // success message.
      return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = CloudTeamsManager.GetLinkedLocalCloudTeams(), StatusDescription = UserMessages.OK_DELETED_LINKED_TEAMS };
    }


    #endregion
    #endregion

    #endregion


    #region Actionbar

    protected List<ActionBarButtons> CurrentButtons { get; set; }

    void SetActionBar(ActionBarButtons button, bool bHideOtherButtons) {
      SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
    }
    /// <summary>
    /// Creates the list on first use; with bHideOtherButtons it is cleared before appending, and
    /// duplicates are kept.
    /// </summary>
    void SetActionBar(IEnumerable<ActionBarButtons> buttons, bool bHideOtherButtons) {
      if (CurrentButtons == null) {
        CurrentButtons = new List<ActionBarButtons>();
      }

      if (bHideOtherButtons) {
        CurrentButtons.Clear();
      }
      CurrentButtons.AddRange(buttons);
    }

    void InitActionBar() {
      // Registered under the key "initActionBar", so registering it again in the same request adds
      // no second call.
      Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", ";initActionBar();", true);
    }

    void UpdateActionBar() {
      string strButtons = string.Empty;
      if (CurrentButtons != null) {
        // Each name is quoted and the names are joined with commas. For example, [LinkCloudTeams]
        // gives ";updateActionBar(['LinkCloudTeams']);", and a null list gives an empty array.
        strButtons = string.Join(", ", CurrentButtons.Select(s => String.Format("'{0}'", s.ToString())).ToArray());
      }

      Page.ClientScript.RegisterStartupScript(this.GetType(), "updateActionBar", String.Format(";updateActionBar([{0}]);", strButtons), true);
    }


    #endregion



    public enum ActionBarButtons {
      None,
      LinkCloudTeams,
      Delete
    }
  }
}
