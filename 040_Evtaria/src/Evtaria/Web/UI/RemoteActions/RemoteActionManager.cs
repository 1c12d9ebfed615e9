/*
 * Provides the web-side logic for attaching remote actions to alert policies and for finding which
 * remote action types and connections a user may use. Recommended-action methods read the current
 * user and tenant selection, call the action data layer, and return the policy's refreshed
 * recommended list wrapped in a call result, with warnings for expected misses. Smart app mappings
 * move between an HTML editor form and a stored XSL fragment: saving swaps known placeholders for
 * XPaths and loading swaps them back, using the three static lookup maps. Type and connection
 * queries check licensing, loaded modules and tenant-assigned module services. A refresh sends an
 * import command to the type's component through its queue and then reloads the user's
 * connections.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Configuration.Components;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Policies;
using Evtaria.Models.Profiles;
using Evtaria.Models.RemoteActions;
using Evtaria.Web.Http;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Evtaria.Web.UI.RemoteActions
{
  /// <summary>
  /// Common methods for designing a remote action
  /// </summary>
  public static class RemoteActionManager
  {
    /// <summary>
    /// Fixed order used when listing types; every entry needs a case in both the module-name and
    /// queue-name switches below, or it resolves to null and is treated as unsupported.
    /// </summary>
    public static readonly RemoteActionTypes[] AllRemoteActionTypes = new[] { RemoteActionTypes.TaskScheduler, RemoteActionTypes.Orchestrator, RemoteActionTypes.HPSMTask, RemoteActionTypes.HPOOFlow, RemoteActionTypes.ServiceNow, RemoteActionTypes.Script, RemoteActionTypes.BMCRTask };

    /// <summary>
    /// Maps a placeholder name to its display text; a new dictionary is built on every access, so
    /// callers cannot change the shared map.
    /// </summary>
    public static Dictionary<string, string> SmartAppPlaceholders { get { return new Dictionary<string, string> { { "ProfileName", Resources.StringTable.REMOTE_ACTION_EXECUTION_DATA_EXECUTOR } }; } }

    /// <summary>
    /// Placeholder-to-XPath map used when saving mappings; it must stay the exact inverse of the
    /// XPath-to-placeholder map below, or a saved placeholder will not turn back into a placeholder
    /// on load.
    /// </summary>
    public static Dictionary<string, string> SmartAppPlaceholderXPaths { get { return new Dictionary<string, string> { { "ProfileName", "mm_message/mm_header/@username" } }; } }

    /// <summary>
    /// XPath-to-placeholder map used when loading mappings, the reverse of the map above.
    /// </summary>
    public static Dictionary<string, string> SmartAppXPathPlaceholders { get { return new Dictionary<string, string> { { "mm_message/mm_header/@username", "ProfileName" } }; } }

    /// <summary>
    /// Appends a recommended action to a policy
    /// </summary>
    /// <param name="nPolicyID">The policy to append to</param>
    /// <param name="nSelectedActionID">The unique ID of a remote action</param>
    /// <param name="strSearch">Search value for finding a remote action(used when no action was found for nSelectedActionID)</param>
    /// <returns>All recommended remote actions of a policy</returns>
    public static CallResult<List<RemoteActionRecommended>> AppendRecommendedAction(int nPolicyID, int? nSelectedActionID, string strSearch)
    {
      // One data context is shared by every lookup, the duplicate check, the append and the final
      // list, and it is disposed when the method returns.
      using (var context = BaseDataManager.GetDataContext())
      {
        var userInfo = MMIdentity.Current.UserInfo;
        // The edit-policy scope limits which actions the search may find.
        var scope = RoleManager.GetUserScope(userInfo, PermissionTypes.EditPolicy);

        // Get selected tenants to filter remote actions
        var arrayTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, EntityTypes.Tenant)?.ToArray();

        // An action is resolved in order: by explicit ID, then by search limited to this policy,
        // then by search across all policies; the first non-null result wins.
        RemoteActionBasic actionInfo = null;
        if (nSelectedActionID.HasValue)
        {
          actionInfo = ActionDataManager.GetActionBasicById(context, nSelectedActionID.Value);
        }
        // Runs when no ID was given or the ID matched nothing; an empty search skips both searches
        // and ends in the not-found warning.
        if (actionInfo == null && !string.IsNullOrEmpty(strSearch))
        {
          actionInfo = ActionDataManager.GetActionBasicForRecommendedAction(context, userInfo.Id, scope, userInfo.IsGlobalAdmin(), arrayTenantIDs, strSearch, string.Empty, nPolicyID);
          // in case we did not find anything for the current policy we ignore the check and try to find anything across all policies
          if (actionInfo == null)
          {
            actionInfo = ActionDataManager.GetActionBasicForRecommendedAction(context, userInfo.Id, scope, userInfo.IsGlobalAdmin(), arrayTenantIDs, strSearch, string.Empty, null);
          }
        }

        // Not found returns a warning result that names the search text, and the policy is left
        // unchanged.
        if (actionInfo == null)
        {
          return new CallResult<List<RemoteActionRecommended>>(CallStatuses.WarningOccured, string.Format(Resources.UserMessages.ALERT_POLICY_ACTIONS_NOT_FOUND, strSearch));
        }

        // Adding the same action twice to one policy is refused with a warning that names the
        // action.
        if (ActionDataManager.IsRecommendedRemoteActionAdded(context, nPolicyID, actionInfo.ID))
        {
          return new CallResult<List<RemoteActionRecommended>>(CallStatuses.WarningOccured, string.Format(Resources.UserMessages.ALERT_POLICY_ACTIONS_ALREADY_ADDED, actionInfo.Name));
        }

        ActionDataManager.AppendRecommendedRemoteAction(context, nPolicyID, actionInfo.ID);

        // The returned list uses a scope taken only from the global-admin flag (System for admins,
        // Tenant otherwise), not the edit-policy scope used for the search.
        scope = userInfo.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Tenant;
        return new CallResult<List<RemoteActionRecommended>>(ActionDataManager.GetRecommendedRemoteActions(context, userInfo.Id, scope, userInfo.IsGlobalAdmin(), nPolicyID).ToList());
      }
    }

    /// <summary>
    /// Gets all of a remote actions for an alert policy
    /// </summary>
    /// <param name="nPolicyID">The policy to get remote actionss for</param>
    /// <param name="strSearch">A name filter for a partial word search</param>
    /// <returns>All remote actions of policy</returns>
    public static CallResult<List<RemoteActionBasic>> GetRemoteActionsForRecommendedActions(int nPolicyID, string strSearch)
    {
      // Unlike the append method, this one opens no data context itself; the data layer call takes
      // none.
      var userInfo = MMIdentity.Current.UserInfo;
      var scope = RoleManager.GetUserScope(userInfo, PermissionTypes.EditPolicy);

      // Get selected tenants to filter remote actions
      var arrayTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, EntityTypes.Tenant)?.ToArray();

      // The search is limited by the edit-policy scope, the user's ID and admin flag, and the
      // tenants currently selected in the session, for the given policy.
      return new CallResult<List<RemoteActionBasic>>(ActionDataManager.GetActionBasicsForRecommendedActions(userInfo.Id, scope, userInfo.IsGlobalAdmin(), arrayTenantIDs, strSearch, string.Empty, 0, 20, nPolicyID));
    }

    /// <summary>
    /// Update recommended remote actions options
    /// </summary>
    /// <param name="nId">The unique ID of the recommended remote action</param>
    /// <param name="bAutoRun">Whether the recommended remote action runs automatically</param>
    /// <returns>Result of operation if the recommended remote action options were updated or not</returns>
    public static CallResult UpdateRecommendedRemoteActionOptions(int nId, bool bAutoRun)
    {
      // Only two states are stored: automatic execution when bAutoRun is true, no options
      // otherwise.
      var options = bAutoRun ? RemoteActionRecommendedOptions.AutomaticExecute : RemoteActionRecommendedOptions.None;

      // A false result means the recommended action was not updated, so the caller gets a warning
      // asking for a refresh instead of an error.
      if (!ActionDataManager.UpdateRecommendedRemoteActionOptions(nId, options))
      {
        return new CallResult(CallStatuses.WarningOccured, Resources.UserMessages.ALERT_POLICY_ACTIONS_NOT_FOUND_REFRESH);
      }

      return new CallResult();
    }

    /// <summary>
    /// Deletes an recommedned action from an policy and returns all recommended remote actions of the policy
    /// </summary>
    /// <param name="nPolicyID">The policyId to load remote actions for</param>
    /// <param name="nID">The unique ID of the recommended remote actions</param>
    /// <returns>A list with all recommended remote actions of the policy</returns>
    public static CallResult<List<RemoteActionRecommended>> DeleteRecommendAction(int nPolicyID, int nID)
    {
      var userInfo = MMIdentity.Current.UserInfo;

      // Edit rights on the policy are checked before anything is deleted; without them a warning
      // comes back and nothing changes.
      if (!RoleManager.HasEditPolicyPermissions(userInfo, nPolicyID))
      {
        return new CallResult<List<RemoteActionRecommended>>(CallStatuses.WarningOccured, Resources.UserMessages.ALERT_POLICY_ACTIONS_NO_PERMISSIONS);
      }

      // Deletes by the recommended action's own ID; the list returned below is then read for
      // nPolicyID.
      ActionDataManager.DeleteRecommendedRemoteAction(nID);

      // Same admin-based scope as the append method uses when it returns the list.
      var scope = userInfo.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Tenant;
      return new CallResult<List<RemoteActionRecommended>>(ActionDataManager.GetRecommendedRemoteActions(userInfo.Id, scope, userInfo.IsGlobalAdmin(), nPolicyID).ToList());
    }

    /// <summary>
    /// Updates the order index of a recommended action in case of an drag and drop operation in the designer
    /// </summary>
    /// <param name="nID">The unique ID of the recommended remote action</param>
    /// <param name="nNewOrderIndex">The new order index of the recommended remote action</param>
    /// <returns>A list of all recommended remote actions of a policy</returns>
    public static CallResult<List<RemoteActionRecommended>> UpdateRecommendActionOrderIndex(int nID, int nNewOrderIndex)
    {
      var userInfo = MMIdentity.Current.UserInfo;
      // The data call gives back the owning policy's ID, which is then used to reload that
      // policy's list; null means nothing was updated.
      int? nPolicyID = ActionDataManager.UpdateRecommendedRemoteActionOrderIndex(nID, nNewOrderIndex);
      if (!nPolicyID.HasValue)
      {
        // With no policy ID there is nothing to reload, so only a refresh warning is returned.
        return new CallResult<List<RemoteActionRecommended>>(CallStatuses.WarningOccured, Resources.UserMessages.ALERT_POLICY_ACTIONS_NOT_FOUND_REFRESH);
      }

      var scope = userInfo.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Tenant;
      return new CallResult<List<RemoteActionRecommended>>(ActionDataManager.GetRecommendedRemoteActions(userInfo.Id, scope, userInfo.IsGlobalAdmin(), nPolicyID.Value).ToList());
    }

    /// <summary>
    /// Persists a smart app mapping with an alert policy
    /// </summary>
    /// <param name="mappings">The smart app mappings</param>
    public static void UpdateAlertPolicyMappings(RemoteActionPolicyMappings mappings)
    {
      // Only parameters flagged as mapped are rewritten; the rest keep the raw value they arrived
      // with, and all of them are stored below.
      CompositionHTMLManager composHTMLManager = new CompositionHTMLManager();
      CompositionXMLManager composXMLManager = new CompositionXMLManager();
      if (mappings.Parameters != null)
      {
        foreach (RemoteActionPolicyMappingParameter param in mappings.Parameters)
        {
          if (param.IsMapped)
          {
            // Turns the editor's HTML into content parts so placeholders and XPath parameters can
            // be changed one part at a time.
            List<CompositionContentPart> composContentParts = composHTMLManager.ParseFromHTML(param.HTML, new List<CompositionParameter>(), true);
            foreach (CompositionContentPart contentPart in composContentParts)
            {
              if (contentPart.Type == CompositionContentPartTypes.Parameter && contentPart.Parameter.ParameterType == CompositionParameterTypes.Placeholder)
              {
                // Braces are stripped before lookup, so "{ProfileName}" and "ProfileName" both
                // match the key "ProfileName".
                string placeholders = contentPart.Parameter.PlaceholderValue.Replace("{", "").Replace("}", "");
                if (SmartAppPlaceholderXPaths.ContainsKey(placeholders))
                {
                  contentPart.Parameter.XPath = SmartAppPlaceholderXPaths[placeholders];
                  // A known placeholder becomes an XPath parameter with an already parsed
                  // selection and no operation, so the stored XSL reads the value straight from
                  // the message header.
                  contentPart.Parameter.Selection = new XslSelection() { XPath = contentPart.Parameter.XPath, IsParsed = true, Operation = XslSelection.OperationType.None };
                  contentPart.Parameter.ParameterType = CompositionParameterTypes.XPathParameter;
                }
              }
              else if (contentPart.Type == CompositionContentPartTypes.Parameter && contentPart.Parameter.ParameterType == CompositionParameterTypes.XPathParameter)
              {
                if (param.ContentParameterDefinitions != null && contentPart.Parameter.Selection != null)
                {
                  if (param.ContentParameterDefinitions.ContainsKey(contentPart.Parameter.UniqueID))
                  {
                    var defin = param.ContentParameterDefinitions[contentPart.Parameter.UniqueID];
                    // The cast needs the numeric values of the definition's operation type and
                    // XslSelection.OperationType to line up; the load method casts the other way.
                    contentPart.Parameter.Selection.Operation = (XslSelection.OperationType)defin.Operation;
                    contentPart.Parameter.Selection.OperationArgument = defin.OperationArgument;
                    contentPart.Parameter.Selection.OperationArgument2 = defin.OperationArgument2;
                  }
                }
              }
            }
            // The edited parts are serialized back into the XSL fragment that is stored as the
            // parameter's raw value.
            param.RawValue = composXMLManager.GetXMLString(composContentParts);
            // Placeholders with no XPath serialize to an empty value-of element, which is removed
            // so the stored fragment does not contain an empty select.
            param.RawValue = param.RawValue.Replace("<xsl:value-of select=\"\"/>",""); // remove empty value of placeholders
          }
        }
      }
      // Stored first, then the refresh command is sent, so the refresh happens after the new
      // mappings are in the database.
      ActionDataManager.UpdateAlertPolicyMappings(mappings);
      PolicyManager.SendRefreshPoliciesCommand(mappings.PolicyId);
    }

    /// <summary>
    /// Gets all smart app mappings for a recommended remote action of an alert policy
    /// </summary>
    /// <param name="nRecommendedRemoteActionId">The recommended remote action to load smart app mappings for</param>
    /// <param name="nEventProviderID">The event provider used to render the mappings</param>
    /// <returns>A list of smart app mappings</returns>
    public static RemoteActionPolicyMappings GetAlertPolicyMappings(int nRecommendedRemoteActionId, int nEventProviderID)
    {
      // No mappings for the recommended action gives a null result, and the later steps are
      // skipped.
      RemoteActionPolicyMappings actionPolicyMappings = ActionDataManager.GetAlertPolicyMappings(nRecommendedRemoteActionId);
      if (actionPolicyMappings == null)
        return null;
      CompositionXMLManager xmlMngr = new CompositionXMLManager();
      CompositionHTMLCreator htmlCreator = new CompositionHTMLCreator();
      DataAccess.EA.Database.EventProvider evProvider = EventProviderManager.GetEventProviderByID(nEventProviderID);
      // Read once here because each read of the property builds a new dictionary.
      var smartPlaceHolders = SmartAppPlaceholders;
      if (actionPolicyMappings.Parameters != null)
      {
        foreach (RemoteActionPolicyMappingParameter param in actionPolicyMappings.Parameters)
        {
          // Definitions are rebuilt from scratch on every load and filled only from XPath
          // parameters that carry a selection.
          param.ContentParameterDefinitions = new Dictionary<string, XslContentParameter>();
          // A null raw value is treated as an empty body so parsing below still gets a string.
          if (param.RawValue == null)
            param.RawValue = "";
          XslDocument xslDoc = XslDocument.CreateRuleTransformDocument();
          // The body node is created before the raw fragment is put under that path, so parsing
          // reads the stored value as the body's content.
          xslDoc.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_body", "");
          xslDoc.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_body", param.RawValue);
          List<CompositionContentPart> composContentParts = xmlMngr.ParseFromXML(xslDoc, "xsl:stylesheet/xsl:template/mm_message/mm_body", true);
          foreach (CompositionContentPart contentPart in composContentParts)
          {
            // This is the reverse of the save step: an XPath found in the reverse map, such as the
            // header username, becomes the placeholder "ProfileName" with its display text, and
            // its XPath is cleared.
            if (contentPart.Type == CompositionContentPartTypes.Parameter && contentPart.Parameter.ParameterType == CompositionParameterTypes.XPathParameter && SmartAppXPathPlaceholders.ContainsKey(contentPart.Parameter.XPath))
            {
              contentPart.Parameter.ParameterType = CompositionParameterTypes.Placeholder;
              contentPart.Parameter.PlaceholderValue = SmartAppXPathPlaceholders[contentPart.Parameter.XPath];
              contentPart.Parameter.PlaceholderDisplayName = SmartAppPlaceholders[contentPart.Parameter.PlaceholderValue.Replace("{", "").Replace("}", "")];
              contentPart.Parameter.XPath = null;
            }
            else if (contentPart.Type == CompositionContentPartTypes.Parameter && contentPart.Parameter.ParameterType == CompositionParameterTypes.XPathParameter && contentPart.Parameter.Selection != null)
            {
              // Keyed by UniqueID so the save method can find these values again; Dictionary.Add
              // throws if two parts share a UniqueID.
              param.ContentParameterDefinitions.Add(contentPart.Parameter.UniqueID, new XslContentParameter() { Id = contentPart.Parameter.UniqueID, Operation = (XslContentParameterTypes)contentPart.Parameter.Selection.Operation, XPath = contentPart.Parameter.XPath, OperationArgument = contentPart.Parameter.Selection.OperationArgument, OperationArgument2 = contentPart.Parameter.Selection.OperationArgument2 });
            }
          }
          composContentParts = xmlMngr.ParsePlaceHolders(composContentParts, smartPlaceHolders);
          // The parts are rendered back into editor HTML for the chosen event provider; that HTML
          // replaces the parameter's HTML field.
          var html = htmlCreator.GetHTML(composContentParts, evProvider, PolicyCompositionOptions.None, true, false);
          param.HTML = html;
        }
      }
      return actionPolicyMappings;
    }

    /// <summary>
    /// Gets all types for remote actions that have been licensed and that have their WebModules loaded.
    /// </summary>
    /// <returns>An array with all types for remote actions that have been licensed and that have their WebModules loaded.</returns>
    public static RemoteActionTypes[] GetRemoteActionTypesLicensedAndLoaded()
    {
      // Order follows AllRemoteActionTypes; a type is kept only when its component information
      // exists and is both licensed and set to load.
      var result = new List<RemoteActionTypes>();
      foreach (var actionType in AllRemoteActionTypes)
      {
        var moduleName = GetRemoteActionModuleName(actionType);
        // A type whose module name is null gets no special handling here, so whether it is kept
        // depends on what the component lookup returns for that name.
        ComponentInformation componentInformation = ComponentManagerProxy.Instance.GetComponentInformation(moduleName);
        if (componentInformation != null && componentInformation.Licensed && componentInformation.LoadComponent)
        {
          result.Add(actionType);
        }
      }
      return result.ToArray();
    }

    /// <summary>
    /// Gets all types for remote actions that are licensed, that have their WebModules loaded and that have services assigned
    /// to the specified user's tenants. For global admins all licensed types with loaded modules are returned.
    /// </summary>
    /// <param name="user">The user</param>
    /// <returns>An array with all types for remote actions that are licensed, that have their WebModules loaded and that have
    /// services assigned  to the specified user's tenants or all types for global admins.</returns>
    public static RemoteActionTypes[] GetRemoteActionTypesAvailableForUser(UserInfo user)
    {
      // A null user gets an empty array rather than null, so callers can iterate the result
      // directly.
      if (user == null)
      {
        return new RemoteActionTypes[0];
      }

      var licensedLoadedRATypes = GetRemoteActionTypesLicensedAndLoaded();
      // Global admins skip the tenant check and get every licensed and loaded type.
      if (user.IsGlobalAdmin())
      {
        return licensedLoadedRATypes;
      }

      // Only module services assigned to the user's tenants count; services without a module
      // service ID are dropped.
      var serviceIds = TenantDataManager.GetEntityIdsOfUser(user.Id, EntityTypes.ModuleService).ToList();
      var moduleServices = ModuleManager.GetModuleServices(false);
      moduleServices = moduleServices.Where(ms => ms.ModuleServiceId.HasValue && serviceIds.Contains(ms.ModuleServiceId.Value)).ToList();

      var result = new List<RemoteActionTypes>();
      foreach (var actionType in licensedLoadedRATypes)
      {
        var moduleName = GetRemoteActionModuleName(actionType);

        // A type is offered if at least one assigned service belongs to its module; for example,
        // if the user only has a service of the scripting host module, only the Script type is
        // returned.
        if (moduleServices.Any(ms => ms.Module.ModuleName == moduleName))
        {
          result.Add(actionType);
        }
      }
      return result.ToArray();
    }

    /// <summary>
    /// Returns the name of the module associated with a specified remote action type.
    /// </summary>
    /// <param name="remoteActionType">The remote action type</param>
    /// <returns>The module name.</returns>
    public static string GetRemoteActionModuleName(RemoteActionTypes remoteActionType)
    {
      // Null marks an unsupported type, and callers such as the connection loader return early on
      // it.
      switch (remoteActionType)
      {
        case RemoteActionTypes.TaskScheduler:
          return "TaskSchedulerModule";
        case RemoteActionTypes.Orchestrator:
          return "SCO Connector";
        case RemoteActionTypes.HPSMTask:
          return "HPSMConnector";
        case RemoteActionTypes.HPOOFlow:
          return "HPOOConnector";
        case RemoteActionTypes.ServiceNow:
          return "ServiceNowConnector";
        case RemoteActionTypes.Script:
          return "ScriptingHost";
        case RemoteActionTypes.BMCRTask:
          return "BMCRConnector";
        default:
          return null;
      }
    }

    public static string GetRemoteActionQueueName(RemoteActionTypes remoteActionType)
    {
      // The queue name is the address that the refresh command is sent to; null here makes the
      // refresh return null.
      switch (remoteActionType)
      {
        case RemoteActionTypes.TaskScheduler:
          return "mmtaskschedulermodule-cfg";
        case RemoteActionTypes.Orchestrator:
          return "mmscoconnector-cfg";
        case RemoteActionTypes.HPSMTask:
          return "mmhpsmconnector-cfg";
        case RemoteActionTypes.HPOOFlow:
          return "mmhpooconnector-cfg";
        case RemoteActionTypes.ServiceNow:
          return "mmservicenowconnector-cfg";
        case RemoteActionTypes.Script:
          return "mmscriptinghost-cfg";
        case RemoteActionTypes.BMCRTask:
          return "mmbmcremedyconnector-cfg";
        default:
          return null;
      }
    }


    /// <summary>
    /// Loads all connections to remote actions (like SCO servers, HPSM servers or HPOO servers) of a specified type.
    /// </summary>
    /// <param name="remoteActionType">The type of the remote action</param>
    /// <returns>The connections.</returns>
    public static List<RemoteActionConnection> LoadRemoteActionConnections(RemoteActionTypes remoteActionType)
    {
      var moduleName = GetRemoteActionModuleName(remoteActionType);
      // An unsupported type gives null, which is different from an empty list of connections.
      if (string.IsNullOrEmpty(moduleName)) { return null; }

      // Each module service becomes one connection, marked OK at first; ServiceID falls back to
      // the service name when the service's GUID is empty.
      var connections = ModuleManager.GetModuleServices(ModuleManager.GetModule(moduleName).Id, false, false)
        .OrderBy(i => i.Name)
        .Select(item => new RemoteActionConnection(item.Name, RemoteActionConnectionStatus.OK)
        {
          ServiceID = item.ServiceId == Guid.Empty ? item.Name : item.ServiceId.ToString(),
          ModuleServiceID = item.ModuleServiceId,
          Type = remoteActionType,
          TenantIds = item.TenantIDs
        })
        .ToList();

      // Exception: For ScriptingHost we have to filter for those configured for RemoteActions
      if (remoteActionType == RemoteActionTypes.Script)
      {
        var remoteActionsOfType = ActionDataManager.GetActionDefinitions((int) RemoteActionTypes.Script);

        // A scripting host service is kept only if some script action definition names it as
        // "ScriptingHost/" plus its name; with no script definitions at all, every script
        // connection is removed.
        connections.RemoveAll(c => remoteActionsOfType.All(d => d.ModuleService != $"ScriptingHost/{c.Name}"));
      }

      // Duplicates are removed with RemoveAction ConnectionComparer, and the ordinal sort that
      // follows decides the final order, whatever the earlier OrderBy did.
      connections = connections.Distinct(new RemoteActionConnectionComparer()).ToList();
      connections.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.Ordinal));

      return connections;
    }

    public static List<RemoteActionConnection> LoadRemoteActionConnectionsAvailableForUser(UserInfo user, RemoteActionTypes remoteActionType)
    {
      if (user == null)
      {
        // A null user gets an empty list, while an unsupported type still passes through below as
        // null.
        return new List<RemoteActionConnection>();
      }

      var connections = LoadRemoteActionConnections(remoteActionType);
      // Null connections and global admins both return the unfiltered result unchanged.
      if (connections == null || user.IsGlobalAdmin())
      {
        return connections;
      }

      var serviceIds = TenantDataManager.GetEntityIdsOfUser(user.Id, EntityTypes.ModuleService).ToList();
      // Connections without a module service ID are never shown to users who are not global
      // admins.
      return connections.Where(c => c.ModuleServiceID.HasValue && serviceIds.Contains(c.ModuleServiceID.Value)).ToList();
    }

    /// <summary>
    /// Refreshes in the database table MM_PORTALv4.dbo.MM_RemoteActionDefs all definitions for remote actions
    /// that are bound to connections (like SCO servers, HPSM servers or HPOO servers) via imports of the
    /// connections. After the refresh the workflow definitions of the remote actions are updated.
    /// </summary>
    /// <param name="user">The user</param>
    /// <param name="remoteActionType">The type of the remote action</param>
    /// <returns>A list of connections to remote actions of the type that are available for (are accessible by) the specified user.</returns>
    public static List<RemoteActionConnection> RefreshActionDefinitionsAndGetConnectionsAvailableForUser(UserInfo user, RemoteActionTypes remoteActionType)
    {
      var queueName = GetRemoteActionQueueName(remoteActionType);
      var moduleName = GetRemoteActionModuleName(remoteActionType);
      // Needs both a queue and a module for the type; otherwise returns null without sending
      // anything.
      if (string.IsNullOrEmpty(queueName) || string.IsNullOrEmpty(moduleName)) { return null; }

      CTraceLogger logger = WebDiagnostics.Current?.Logger;

      using (ConfigManager configManager = new ConfigManager())
      {
        // Send command to component
        var request = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("WebPortal"), CXMLMessage.CreateModuleAddress(queueName, moduleName), "ImportRemoteActions");
        // The manager must be initialized on the type's queue before any send; a failed init
        // throws with the manager's last error text.
        if (!configManager.Init(queueName, true))
        {
          throw new ApplicationException(configManager.LastError);
        }

        // Waits for one reply; a null reply is logged and then raised with the manager's error
        // text, or a general message when that text is empty.
        configManager.SendAndReceiveMessage(request, out var response);

        if (response == null)
        {
          logger?.LogErrorFormat("No response returned for command sent via queue '{0}' to component '{1}'",
            queueName, moduleName);

          throw new WebPortalException(string.IsNullOrEmpty(configManager.LastError)
            ? Resources.UserMessages.HEADER_TEXT_REMOTE_ACTIONS_GENERAL_ERROR : configManager.LastError);
        }

        // Evaluate response
        var headerType = response.GetNodeValue("mm_message/mm_header/@type");

        // A status message other than "executed" indicates an error
        if (headerType == "status")
        {
          var status = response.GetNodeValue("mm_message/mm_status/@status");
          var description = response.GetNodeValue("mm_message/mm_status/description");
          // An "executed" status means the import ran with no per-service detail, so the
          // connections are reloaded with their default OK status.
          if (status == "executed")
          {
            return LoadRemoteActionConnectionsAvailableForUser(user, remoteActionType);
          }

          logger?.LogErrorFormat("Error returned for command sent via queue '{0}' to component '{1}'. Status: {2}. Description: {3}",
            queueName, moduleName, status, description);

          // Any other status is logged with its description, but the user only sees the general
          // error message.
          throw new WebPortalException(Resources.UserMessages.HEADER_TEXT_REMOTE_ACTIONS_GENERAL_ERROR);
        }

        // Read command parameters from response for import connections
        if (headerType == "command" && response.GetNodeValue("mm_message/mm_command/@name") == "ImportRemoteActionsResponse")
        {
          NameValueCollection parameters = response.GetCommandParameters();
          // Both lists are semicolon-separated service names; a missing parameter becomes empty
          // and yields no entries.
          var connectionsImported = parameters["ImportForServicesSuccess"] ?? string.Empty;
          var connectionsNotImported = parameters["ImportForServiceFailed"] ?? string.Empty;

          if (!string.IsNullOrEmpty(connectionsNotImported))
          {
            logger?.LogWarnFormat("Import failure for command sent via queue '{0}' to component '{1}'. Import failures: {2}",
            queueName, moduleName, connectionsNotImported);
          }

          // Load all connections available for the user
          var importedConnections = connectionsImported.Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries).Select(connection => new RemoteActionConnection(connection, RemoteActionConnectionStatus.OK))
            .ToList();
          // For example, a success list "a;b" and a failure list "c" give a and b the OK status
          // and c the Failed status.
          importedConnections.AddRange(connectionsNotImported.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(connection => new RemoteActionConnection(connection, RemoteActionConnectionStatus.Failed)));

          // Statuses are copied by name onto the freshly loaded connections; imported names the
          // user cannot see are ignored, and unnamed connections keep OK.
          var connections = LoadRemoteActionConnectionsAvailableForUser(user, remoteActionType);
          foreach (var queriedConnection in importedConnections)
          {
            var result = connections?.FirstOrDefault(c => c.Name == queriedConnection.Name);
            if (result != null) { result.Status = queriedConnection.Status; }
          }
          return connections;
        }

        logger?.LogErrorFormat("Invalid response for command sent via queue '{0}' to component '{1}'.", queueName, moduleName);
        
        throw new WebPortalException(Resources.UserMessages.HEADER_TEXT_REMOTE_ACTIONS_GENERAL_ERROR);
      }
    }

    public static TreeListItem GetPopUpItemForRemoteActionType(RemoteActionTypes type)
    {
      // Scheduler and script types get fixed items with their own icons; all other types take
      // their label and image from the event provider registered for their module.
      if (type == RemoteActionTypes.TaskScheduler)
        return new TreeListItem(Resources.StringTable.REMOTE_ACTIONS_TYPE_SCHEDULER, ((int)type).ToString(), true, "../images/Modules/clock.png");

      if (type == RemoteActionTypes.Script)
        return new TreeListItem(ModuleManager.GetModule("ScriptingHost").DisplayName, ((int)type).ToString(), true, "../images/Modules/code_colored.png");

      string moduleName = GetRemoteActionModuleName(type);
      // Null is returned when the type has no module or no provider is found, so callers must
      // handle a missing item.
      if (string.IsNullOrEmpty(moduleName))
        return null;
      var provider = EventProviderManager.GetEventProviderByModuleName(moduleName, false);
      if (provider == null)
        return null;
      return new TreeListItem(provider.ProviderDisplayName, ((int)type).ToString(), true, provider.ImageUrl);
    }

    /// <summary>
    /// Deletes from database table MM_RemoteActions all remote actions that have the specified Ids and that
    /// (if scope is not global administration) are available for the user (via his tenants).
    /// </summary>
    /// <param name="userId">The user Id</param>
    /// <param name="scope">The scope in which to do the removal</param>
    /// <param name="isGSA">if set to <c>true</c> the user is a Global System Administrator.</param>
    /// <param name="remoteActionIds">The Ids of the remote actions to delete.</param>
    /// <returns>The number of remote actions that have been deleted.</returns>
    internal static int UnassignTenantsOrDeleteRemoteActions(int userId, ScopeTypes scope, bool isGSA, IEnumerable<int> remoteActionIds)
    {
      // Empty or null input deletes nothing and returns 0 without any data access.
      if (remoteActionIds == null || !remoteActionIds.Any())
      {
        return 0;
      }

      // Outside System scope the IDs are first narrowed to actions available to the user; an empty
      // result ends with 0.
      if (scope != ScopeTypes.System)
      {
        remoteActionIds = ActionDataManager.GetAvailableRemoteActionIds(remoteActionIds, userId, scope, isGSA);
      }

      if (remoteActionIds == null || !remoteActionIds.Any())
      {
        return 0;
      }

      // Global system administrators delete every remaining ID outright, and the count is the
      // number of IDs passed on.
      if (isGSA)
      {
        ActionDataManager.DeleteRemoteActions(remoteActionIds);
        return remoteActionIds.Count();
      }

      var tenantIDs = TenantDataManager.GetTenantIdsOfEntity(userId, EntityTypes.User);
      // A non-admin with no tenants cannot touch any action and gets 0.
      if (tenantIDs == null || !tenantIDs.Any())
      {
        return 0;
      }

      var raTenantIDs = TenantDataManager.GetTenantIdsOfEnties(remoteActionIds, EntityTypes.RemoteAction);
      // An action is deleted only when all of its tenants belong to the user; an action with no
      // tenants passes this test too, since All is true on an empty set.
      var raIdsToDelete = raTenantIDs.Where(ut => ut.Value.All(t => tenantIDs.Contains(t))).Select(ut => ut.Key);

      // The count starts with the actions to delete; actions that are only unassigned are added
      // below.
      var numResult = raIdsToDelete.Count();
      // Shared actions lose only the user's tenants: with user tenants {1,2}, an action on {1,3}
      // is set to {3} and counted, while an action on {3} alone is left unchanged and not counted.
      foreach (var raId in raTenantIDs.Keys.Where(uid => !raIdsToDelete.Contains(uid)))
      {
        var tenantIdsOfRA = raTenantIDs[raId];
        var newTenantIdsOfRA = tenantIdsOfRA.Where(t => !tenantIDs.Contains(t)).ToList();

        if (tenantIdsOfRA.Count != newTenantIdsOfRA.Count)
        {
          // An unassignment is counted only if the tenant update reports success.
          if (TenantDataManager.SetTenantsOfEntity(raId, EntityTypes.RemoteAction, newTenantIdsOfRA))
          {
            numResult++;
          }
        }
      }
      // Deletion runs after the unassign loop, and only when at least one action qualifies.
      if (raIdsToDelete.Any())
      {
        ActionDataManager.DeleteRemoteActions(raIdsToDelete);
      }
      return numResult;
    }

  }
}
