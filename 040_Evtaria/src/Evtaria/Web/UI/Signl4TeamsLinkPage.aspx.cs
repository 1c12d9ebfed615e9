/*
 * Lets administrators link teams from the Jalrolio cloud service to local tenants through
 * client-callable page methods. Each public static method only hands an internal On… method to
 * PerformWebMethodAction with the EditSignl4Teams requirement. The On… method calls
 * OidClientSettings, CloudTeamsManager or the tenant managers and turns exceptions into a
 * PageMethodResult with Error status and a user message. Client script reads the sign-in settings,
 * stores or clears the API client user, then loads the cloud teams together with the tenants and
 * sends back the chosen links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Net.Jalrolio;
using Evtaria.Net.Jalrolio.Models.Teams;
using Evtaria.Web.UI.CloudTeams;
using Resources;

namespace Evtaria.Web.UI
{
  /// <summary>
  /// Page that signs administrators in to the Jalrolio cloud service and links its teams to local
  /// tenants. Every web method checks the EditSignl4Teams permission on each call, not only when
  /// the page is loaded.
  /// </summary>
  public class Signl4TeamsLinkPage : FundamentalBasePage
  {
    /// <summary>
    /// Static page methods do not run the page lifecycle, so each one passes this same requirement
    /// to PerformWebMethodAction again.
    /// </summary>
    protected override Roles.PermissionRequirement[] RequiredPermissions => Roles.PermissionRequirements.EditSignl4Teams;

    protected override void OnPageLoad(object sender, EventArgs e)
    {
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetOidClientConfig()
    {
      return PerformWebMethodAction(() => OnGetOidClientConfig(), Roles.PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnGetOidClientConfig()
    {
      try
      {
        OidClientSettings result = OidClientSettings.GetJalrolio();
        // The settings object is returned unchanged as Result for client script.
        return new PageMethodResult(PageMethodStatusTypes.OK) { Result = result };
      }
      catch (Exception ex)
      {
        Logger.LogError("ERROR at Loading Oid config");
        // Exception details go only to the log; the caller gets just the generic internal-error
        // message, as in the other catch blocks of this class.
        Logger.LogError(FundamentalBasePage.Logger.FormatExceptionLogString(ex));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR };
      }
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult InitApiClient(ApiClientUser apiClientUser)
    {
      return PerformWebMethodAction(() => OnInitApiClient(apiClientUser), Roles.PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnInitApiClient(ApiClientUser apiClientUser)
    {
      try
      {
        // The user object sent by the client goes straight to the manager; anything it throws
        // becomes the internal-error result.
        CloudTeamsManager.SaveApiClientUser(apiClientUser);
        return new PageMethodResult(PageMethodStatusTypes.OK);
      }
      catch (Exception ex)
      {
        Logger.LogError("ERROR at Initializing Api Client");
        Logger.LogError(FundamentalBasePage.Logger.FormatExceptionLogString(ex));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR };
      }
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult CleanUpApiClient()
    {
      return PerformWebMethodAction(() => OnCleanUpApiClient(), Roles.PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnCleanUpApiClient()
    {
      try
      {
        CloudTeamsManager.CleanApiClientSettings();
        return new PageMethodResult(PageMethodStatusTypes.OK);
      }
      catch (Exception ex)
      {
        Logger.LogError("ERROR at Cleaning up Api Client");
        Logger.LogError(FundamentalBasePage.Logger.FormatExceptionLogString(ex));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR };
      }
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetCloudTeamsLinkData()
    {
      return PerformWebMethodAction(() => OnGetCloudTeamsLinkData(), Roles.PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnGetCloudTeamsLinkData()
    {
      try
      {
        var apiClient = CloudTeamsManager.GetApiClient();

        // Without an API client the result is OK with LoginRequired set, so the client receives a
        // sign-in request rather than an error.
        if (apiClient == null)
        {
          return new PageMethodResult(PageMethodStatusTypes.OK)
          {
            Result = new CloudTeamsLinkData
            {
              LoginRequired = true
            }
          };
        }

        // The asynchronous team request is waited on synchronously, because the page method
        // returns a plain result.
        ApiResult<List<TeamInfo>> teamInfos = AsyncHelper.RunAsyncAndWait(() => apiClient.Teams.GetTeams());

        // A null Result marks a failed call, and its HTTP status picks the outcome: 401 is
        // answered like a missing client (OK with LoginRequired), 403 as not licensed, anything
        // else as an internal error. All three are logged with status, message, details and code.
        if (teamInfos.Result == null)
        {
          if (teamInfos.HttpStatusCode == 401)
          {
            Logger.LogWarn("AUTH ERROR 401 at Loading Jalrolio Teams");
            Logger.LogWarn(
              $"Http Status: {teamInfos.HttpStatusCode}, {teamInfos.ErrorMessage} {teamInfos.ErrorDetails} Code: {teamInfos.ErrorCode}");
            return new PageMethodResult(PageMethodStatusTypes.OK)
            {
              Result = new CloudTeamsLinkData
              {
                LoginRequired = true
              }
            };
          }

          if (teamInfos.HttpStatusCode == 403)
          {
            Logger.LogWarn("FORBIDDEN ERROR 403 at Loading Jalrolio Teams");
            Logger.LogWarn(
              $"Http Status: {teamInfos.HttpStatusCode}, {teamInfos.ErrorMessage} {teamInfos.ErrorDetails} Code: {teamInfos.ErrorCode}");
            return new PageMethodResult(PageMethodStatusTypes.Error)
            { StatusDescription = UserMessages.ERROR_EA_IN_JALROLIO_NOT_LICENSED };
          }

          Logger.LogError("ERROR at Loading Cloud Teams");
          Logger.LogError(
            $"Http Status: {teamInfos.HttpStatusCode}, {teamInfos.ErrorMessage} {teamInfos.ErrorDetails} Code: {teamInfos.ErrorCode}");
          return new PageMethodResult(PageMethodStatusTypes.Error)
          { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR};
        }
        // On success the teams are converted to external infos and returned with all tenants and
        // with whether the CloudTeam entity type requires a tenant.
        List<CloudTeamExternalInfo> cloudTeamExternalInfos = CloudTeamsManager.GetCloudTeamExternalInfos(teamInfos.Result);
        return new PageMethodResult(PageMethodStatusTypes.OK)
        {
          Result = new CloudTeamsLinkData
          {
            Teams = cloudTeamExternalInfos,
            AvailableTenants = TenantDataManager.GetTenants(),
            TenantRequired = Tenants.TenantManager.IsTenantRequiredForEntity(Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam)
          }
        };
      }
      catch (Exception ex)
      {
        Logger.LogError("ERROR at Loading Cloud Teams.");
        Logger.LogError(FundamentalBasePage.Logger.FormatExceptionLogString(ex));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR };
      }
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult LinkCloudTeams(CloudTeamExternalInfo[] teams)
    {
      return PerformWebMethodAction(() => OnLinkCloudTeams(teams), Roles.PermissionRequirements.EditSignl4Teams);
    }

    internal static PageMethodResult OnLinkCloudTeams(CloudTeamExternalInfo[] teams)
    {
      try
      {
        // A null array makes ToList throw ArgumentNullException, which falls through to the
        // general catch and yields the internal-error result.
        CloudTeamsManager.LinkCloudTeams(teams.ToList());
        return new PageMethodResult(PageMethodStatusTypes.OK);
      }
      catch (WebPortalException webPortalException)
      {
        Logger.LogError("ERROR at Linking Cloud teams.");
        // The title and message of a WebPortalException are passed to the client as StatusTitle
        // and StatusDescription. This catch has to come before the general one, which returns only
        // the generic message.
        Logger.LogError(webPortalException.Message);
        return new PageMethodResult(PageMethodStatusTypes.Error)
        {
          StatusTitle = webPortalException.Title,
          StatusDescription = webPortalException.Message
        };
      }
      catch (Exception ex)
      {
        Logger.LogError("ERROR at Linking Cloud teams.");
        Logger.LogError(FundamentalBasePage.Logger.FormatExceptionLogString(ex));
        return new PageMethodResult(PageMethodStatusTypes.Error) { StatusDescription = UserMessages.ERROR_INTERNAL_ERROR };
      }
    }
  }
}
