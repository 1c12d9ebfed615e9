/*
 * Copies remote actions and deletes them, and also provides name checks, tag lookup and filtered
 * listing and counting of remote actions. A copy is inserted under a free name of the form built
 * by GetAvailableActionCopyName and is set inactive. It gets any access-list entries it lacks from
 * the original, and a copy of the original's policy. That policy's XSL transform is then rewritten
 * so parameter values point at the copy's parameter IDs. The database work runs in one
 * TransactionScope and is submitted in stages, because later steps need IDs assigned by earlier
 * submits. Tenant links are copied only after the scope completes, limited to the creator's
 * tenants unless isGSA is set.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Text;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.RemoteActions;
using Evtaria.Xml.Xsl;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Transactions;
using System.Xml;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    public partial class ActionDataManager : BaseDataManager
    {
        #region Public Methods
        public static void CopyRemoteActions(int nCreatorId, bool isGSA, IList<int> listActionIds, string strFormatCopyName, bool checkPermission)
        {
            // Keyed by the original action ID, holding the original and its inserted copy, so the
            // policy and tenant passes after the first submit can find both entities.
            Dictionary<int, System.Tuple<RemoteAction, RemoteAction>> dictAssociatedActions = new Dictionary<int, System.Tuple<RemoteAction, RemoteAction>>();
            using (MMEADataContext context = GetDataContext())
            {
                // Eager-loads each action's access control item and its lists in the same query,
                // so the later ACL comparison needs no extra round trips; this must be set before
                // the context runs any query.
                DataLoadOptions loadOptions = new DataLoadOptions();
                loadOptions.LoadWith<RemoteAction>(a => a.AccessControlItem);
                loadOptions.LoadWith<AccessControlItem>(i => i.AccessControlLists);

                context.LoadOptions = loadOptions;

                // Every submit below stays inside this scope, so a failure at any stage rolls back
                // the inserted actions, ACL entries and policies together.
                using (TransactionScope scope = new TransactionScope())
                {
                    foreach (int nActionId in listActionIds)
                    {
                        RemoteAction action = null;

                        if (checkPermission)
                        {
                            // Returns the action only if the creator has an ACL row on that
                            // action's access item with the Activate or the Edit bit set; either
                            // bit alone is enough.
                            action = context.RemoteActions
                            .Where(
                                a => a.ID == nActionId &&
                                    a
                                    .AccessControlItem
                                    .AccessControlLists
                                    .Any(
                                    acl =>
                                    acl.AccountID == nCreatorId &&
                                    acl.AccessControlItemID == a.AccessControlItemID &&
                                    ((acl.Permission & (int)Common.Definitions.Permissions.Activate) == (int)Common.Definitions.Permissions.Activate ||
                                    (acl.Permission & (int)Common.Definitions.Permissions.Edit) == (int)Common.Definitions.Permissions.Edit)))
                            .FirstOrDefault();
                        }
                        else
                        {
                            action = context.RemoteActions.Where(a => a.ID == nActionId).FirstOrDefault();
                        }

                        // IDs that do not exist, or that fail the permission check, yield null and
                        // are skipped without any error.
                        if (action != null)
                        {
                            RemoteAction actionCopy = new RemoteAction();

                            //
                            // Copy action
                            //
                            IEnumerable<string> listTagNames = action.RemoteActionTags.Select(t => t.Tag.Name);
                            // actionCopy is reassigned to the entity returned by
                            // InsertRemoteAction, and that returned entity is the one set
                            // inactive, recorded and given ACL entries.
                            LinqHelper.CopyProperties(action, actionCopy);
                            string actionCopyName = GetAvailableActionCopyName(context, action.Name, strFormatCopyName);
                            actionCopy = InsertRemoteAction(context, action, nCreatorId, listTagNames, actionCopyName, true);
                            // Copies always start inactive, whatever the original's status was.
                            actionCopy.ActionStatus = RemoteActionStatus.Inactive;
                            // If listActionIds holds an ID twice, a second copy is inserted and
                            // overwrites this entry, so only the latest copy gets the policy and
                            // tenant handling.
                            dictAssociatedActions[nActionId] = new System.Tuple<RemoteAction, RemoteAction>(action, actionCopy);

                            // The original's ACL is merged into the copy only when the original
                            // has an access control item with at least one list entry.
                            if (action.AccessControlItem != null)
                            {
                                if (action.AccessControlItem.AccessControlLists != null)
                                {
                                    if (action.AccessControlItem.AccessControlLists.Count > 0)
                                    {
                                        List<AccessControlList> listAccessControlListOriginal = action.AccessControlItem.AccessControlLists.ToList();
                                        List<AccessControlList> listAccessControlListCopy = actionCopy.AccessControlItem.AccessControlLists.ToList();
                                        List<AccessControlList> listAccessControlListNew = new List<AccessControlList>();

                                        foreach (AccessControlList access in listAccessControlListOriginal)
                                        {
                                            // An original entry is added only when the copy has no
                                            // entry yet for the same AccountType and AccountID
                                            // pair, so an account never ends up listed twice on
                                            // the copy.
                                            if (listAccessControlListCopy.Count(i => i.AccountType == access.AccountType &&
                                                i.AccountID == access.AccountID) <= 0)
                                            {
                                                AccessControlList accessNew = new AccessControlList();
                                                LinqHelper.CopyProperties(access, accessNew);
                                                listAccessControlListNew.Add(accessNew);
                                            }
                                        }

                                        // The new entries are added in one call after the loop, so
                                        // the copy's list is not changed while it is being
                                        // compared.
                                        actionCopy.AccessControlItem.AccessControlLists.AddRange(listAccessControlListNew);
                                    }
                                }
                            }
                        }
                    }

                    // The first submit writes the copies, which gives each actionCopy its database
                    // ID and access item ID; CopyPolicy needs both.
                    context.SubmitChanges();

                    //
                    // Copy assocciated policies
                    //
                    Dictionary<Policy, int> policiesNew = new Dictionary<Policy, int>();
                    foreach (int actionId in dictAssociatedActions.Keys)
                    {
                        System.Tuple<RemoteAction, RemoteAction> actions = dictAssociatedActions[actionId];
                        RemoteAction actionOriginal = actions.Item1;
                        RemoteAction actionCopy = actions.Item2;
                        // Only the first policy whose ActionID points at the original is copied;
                        // an action with no policy just gets no policy copy.
                        Policy policyAction = context
                            .Policies
                            .Where(p => p.ActionID != null && p.ActionID.Value == actionOriginal.ID)
                            .Select(p => p)
                            .FirstOrDefault();
                        if (policyAction != null)
                        {
                            // The policy copy takes the copy's name, ID and access item, and is
                            // mapped back to the original action ID for the transform pass.
                            Policy policyActionNew = PolicyDataManager.CopyPolicy(context, policyAction, nCreatorId, actionCopy.Name, actionCopy.ID, actionCopy.AccessControlItemID);
                            policiesNew.Add(policyActionNew, actionId);
                        }
                    }

                    // Submitting here persists the copied policies before their transforms are
                    // edited in the loop below.
                    context.SubmitChanges();

                    foreach (Policy policy in policiesNew.Keys)
                    {
                        int nActionId = policiesNew[policy];

                        System.Tuple<RemoteAction, RemoteAction> actions = dictAssociatedActions[nActionId];
                        RemoteAction actionOriginal = actions.Item1;
                        RemoteAction actionCopy = actions.Item2;

                        // The copied transform still names the original's parameter IDs in its
                        // param nodes, so each value node is moved to the matching parameter ID of
                        // the copy.
                        string strTransform = policy.Transform;
                        XslDocument xsldoc = new XslDocument();
                        xsldoc.LoadFromString(strTransform);

                        // The rewrite runs only when both actions have the same number of
                        // parameters; otherwise the transform is kept exactly as CopyPolicy
                        // produced it.
                        if (actionCopy.RemoteActionParameters.Count == actionOriginal.RemoteActionParameters.Count)
                        {
                            for (int i = 0; i < actionOriginal.RemoteActionParameters.Count; i++)
                            {
                                RemoteActionParameter paramOriginal = actionOriginal.RemoteActionParameters[i];

                                // Original and copy parameters are paired by
                                // ActionDefinitionParameterID rather than by position.
                                RemoteActionParameter paramCopy = actionCopy.RemoteActionParameters.Where(p => p.ActionDefinitionParameterID == paramOriginal.ActionDefinitionParameterID).FirstOrDefault();
                                if (paramCopy != null)
                                {
                                    // For a parameter with ID 10 this selects
                                    // xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id="10"]/value.
                                    string strXQuery = string.Format("{0}[@id=\"{1}\"]/value", "xsl:stylesheet/xsl:template/mm_message/mm_command/param", paramOriginal.ID);

                                    XmlNode xmlNode = xsldoc.XmlDocument.SelectSingleNode(strXQuery, xsldoc.XmlNamespaceManager);
                                    if (xmlNode != null)
                                    {
                                        string strRemoveQuery = string.Format("{0}[@id=\"{1}\"]", "xsl:stylesheet/xsl:template/mm_message/mm_command/param", paramOriginal.ID);

                                        // xmlNode was selected before this removal, and its
                                        // InnerXml is what gets written under the new ID.
                                        xsldoc.RemoveNode(strRemoveQuery);

                                        strXQuery = string.Format("{0}[@id=\"{1}\"]/value", "xsl:stylesheet/xsl:template/mm_message/mm_command/param", paramCopy.ID);
                                        // With copy parameter ID 25, this creates
                                        // param[@id="25"]/value; the old value's inner XML is
                                        // written only if AddNodeRecursive reports success.
                                        if (xsldoc.AddNodeRecursive(strXQuery, ""))
                                        {
                                            xsldoc.PutRawXml(strXQuery, xmlNode.InnerXml);
                                        }
                                    }
                                }
                            }
                        }

                        // The transform is written back even when no parameters matched, which may
                        // re-serialize it unchanged.
                        policy.Transform = xsldoc.GetXml();
                    }

                    context.SubmitChanges();
                    // Completing the scope commits the transaction when it is disposed; tenant
                    // assignment below runs outside it.
                    scope.Complete();
                }

                // The creator's tenants are read once for all copies; for GSA callers no tenant
                // filter is applied, so the list stays null.
                List<int> tenantIDsCreator = isGSA ? null : TenantDataManager.GetTenantIdsOfEntity(nCreatorId, EntityTypes.User);
                foreach (int actionId in dictAssociatedActions.Keys)
                {
                    // Tenants are read from the original action; an original with no tenants
                    // leaves its copy without tenant links.
                    IEnumerable<int> tenantIDs = TenantDataManager.GetTenantIdsOfEntity(actionId, EntityTypes.RemoteAction);
                    if (tenantIDs != null && tenantIDs.Any())
                    {
                        // Non-GSA callers can pass on only tenants they belong to: original
                        // tenants {1,2,3} and creator tenants {2,3,4} give the copy {2,3}, and a
                        // null creator list passes none.
                        if (!isGSA)
                        {
                            //
                            // Filter out tenants of creator
                            //
                            tenantIDs = tenantIDs.Where(t => tenantIDsCreator?.Contains(t) == true);
                        }

                        if (tenantIDs.Any())
                        {
                            // Item2 is the copy, so the filtered tenant set is attached to the
                            // copy's ID and not to the original's.
                            TenantDataManager.SetTenantsOfEntity(dictAssociatedActions[actionId].Item2.ID, EntityTypes.RemoteAction, tenantIDs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a single action with no permission check and returns the copy's new ID, or -1
        /// when nActionId does not exist.
        /// </summary>
        public static int CopyRemoteAction(int nCreatorId, bool isGSA, int nActionId, string strFormatCopyName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                RemoteAction actionCopy = new RemoteAction();

                using (TransactionScope scope = new TransactionScope())
                {
                    // No load options are set here, so the access item and its lists are loaded
                    // lazily when the ACL merge below first touches them.
                    RemoteAction action = context.RemoteActions.Where(a => a.ID == nActionId).FirstOrDefault();
                    if (action == null)
                    {
                        // Returning before scope.Complete leaves the transaction uncommitted, and
                        // at this point nothing has been inserted.
                        return -1;
                    }

                    //
                    // Copy action
                    //
                    IEnumerable<string> listTagNames = action.RemoteActionTags.Select(t => t.Tag.Name);
                    LinqHelper.CopyProperties(action, actionCopy);
                    string actionCopyName = GetAvailableActionCopyName(context, action.Name, strFormatCopyName);
                    actionCopy = InsertRemoteAction(context, action, nCreatorId, listTagNames, actionCopyName, true);
                    actionCopy.ActionStatus = RemoteActionStatus.Inactive;

                    if (action.AccessControlItem != null)
                    {
                        if (action.AccessControlItem.AccessControlLists != null)
                        {
                            if (action.AccessControlItem.AccessControlLists.Count > 0)
                            {
                                List<AccessControlList> listAccessControlListOriginal = action.AccessControlItem.AccessControlLists.ToList();
                                List<AccessControlList> listAccessControlListCopy = actionCopy.AccessControlItem.AccessControlLists.ToList();
                                List<AccessControlList> listAccessControlListNew = new List<AccessControlList>();

                                foreach (AccessControlList access in listAccessControlListOriginal)
                                {
                                    if (listAccessControlListCopy.Count(i => i.AccountType == access.AccountType &&
                                        i.AccountID == access.AccountID) <= 0)
                                    {
                                        AccessControlList accessNew = new AccessControlList();
                                        LinqHelper.CopyProperties(access, accessNew);
                                        listAccessControlListNew.Add(accessNew);
                                    }
                                }

                                actionCopy.AccessControlItem.AccessControlLists.AddRange(listAccessControlListNew);
                            }
                        }
                    }

                    // Submitting here assigns actionCopy.ID and AccessControlItemID before the
                    // policy is copied.
                    context.SubmitChanges();

                    //
                    // Copy assocciated policy
                    //
                    Policy policyAction = context
                        .Policies
                        .Where(p => p.ActionID != null && p.ActionID.Value == nActionId)
                        .Select(p => p)
                        .FirstOrDefault();
                    if (policyAction != null)
                    {
                        Policy policyActionNew = null;

                        // Unlike the batch copy, the copied policy keeps the original policy's
                        // name.
                        policyActionNew = PolicyDataManager.CopyPolicy(context, policyAction, nCreatorId, policyAction.Name, actionCopy.ID, actionCopy.AccessControlItemID);

                        // If CopyPolicy returns null, the transform step is skipped and the copy
                        // simply has no policy.
                        if (policyActionNew != null)
                        {
                            // The new policy is persisted before its transform is edited; the
                            // final submit below writes the edited transform.
                            context.SubmitChanges();

                            string strTransform = policyActionNew.Transform;
                            XslDocument xsldoc = new XslDocument();
                            xsldoc.LoadFromString(strTransform);

                            // Same remapping as in CopyRemoteActions: parameter values are moved
                            // from the original's parameter IDs to the copy's IDs, matched by
                            // definition parameter.
                            if (actionCopy.RemoteActionParameters.Count == action.RemoteActionParameters.Count)
                            {
                                for (int i = 0; i < action.RemoteActionParameters.Count; i++)
                                {
                                    RemoteActionParameter paramOriginal = action.RemoteActionParameters[i];

                                    RemoteActionParameter paramCopy = actionCopy.RemoteActionParameters.Where(p => p.ActionDefinitionParameterID == paramOriginal.ActionDefinitionParameterID).FirstOrDefault();
                                    if (paramCopy != null)
                                    {
                                        string strXQuery = string.Format("{0}[@id=\"{1}\"]/value", "xsl:stylesheet/xsl:template/mm_message/mm_command/param", paramOriginal.ID);

                                        XmlNode xmlNode = xsldoc.XmlDocument.SelectSingleNode(strXQuery, xsldoc.XmlNamespaceManager);
                                        if (xmlNode != null)
                                        {
                                            string strRemoveQuery = string.Format("{0}[@id=\"{1}\"]", "xsl:stylesheet/xsl:template/mm_message/mm_command/param", paramOriginal.ID);

                                            xsldoc.RemoveNode(strRemoveQuery);

                                            strXQuery = string.Format("{0}[@id=\"{1}\"]/value", "xsl:stylesheet/xsl:template/mm_message/mm_command/param", paramCopy.ID);
                                            if (xsldoc.AddNodeRecursive(strXQuery, ""))
                                            {
                                                xsldoc.PutRawXml(strXQuery, xmlNode.InnerXml);
                                            }
                                        }
                                    }
                                }
                            }

                            policyActionNew.Transform = xsldoc.GetXml();
                        }
                    }

                    context.SubmitChanges();
                    scope.Complete();
                }

                // Tenant links are copied after the commit, filtered to the creator's tenants
                // unless isGSA is set; a null creator list filters all of them out.
                IEnumerable<int> tenantIDs = TenantDataManager.GetTenantIdsOfEntity(nActionId, EntityTypes.RemoteAction);
                if (tenantIDs != null && tenantIDs.Any())
                {
                    if (!isGSA)
                    {
                        List<int> tenantIDsCreator = TenantDataManager.GetTenantIdsOfEntity(nCreatorId, EntityTypes.User);

                        //
                        // Filter out tenants of creator
                        //
                        tenantIDs = tenantIDs.Where(t => tenantIDsCreator?.Contains(t) == true);
                    }

                    if (tenantIDs.Any())
                    {
                        TenantDataManager.SetTenantsOfEntity(actionCopy.ID, EntityTypes.RemoteAction, tenantIDs);
                    }
                }

                // actionCopy.ID is set by the first submit, so it is valid here even if no policy
                // or tenants were copied.
                return actionCopy.ID;
            }
        }

        /// <summary>
        /// Builds a name from strFormat by putting the truncated action name in %NAME% and a
        /// two-digit counter in %COUNT%, then raises the counter until the name is unused.
        /// </summary>
        private static string GetAvailableActionCopyName(MMEADataContext dataContext, string strActionName, string strFormat)
        {
            // A format without %NAME% is replaced as a whole by "%NAME% (%COUNT%)", so "Restart"
            // becomes "Restart (01)".
            if (string.IsNullOrEmpty(strFormat) || !strFormat.Contains("%NAME%"))
            {
                strFormat = string.Format("{0} ({1})", "%NAME%", "%COUNT%");
            }

            // A format with %NAME% but no counter gets " %COUNT%" appended: "Copy of %NAME%"
            // yields "Copy of Restart 01".
            if (!strFormat.Contains("%COUNT%"))
            {
                strFormat = string.Format("{0} {1}", strFormat, "%COUNT%");
            }

            // The room reserved next to the name is a fixed 4 plus the length of the format's
            // literal text; for "%NAME% (%COUNT%)" that literal text is " ()", so 7 is reserved.
            int nCountAddLength = 0;
            nCountAddLength += 2 + 2;
            nCountAddLength += strFormat.Replace("%NAME%", string.Empty).Replace("%COUNT%", string.Empty).Length;

            int nMaxStringLength = MAX_LENGTH_ACTION_NAME - nCountAddLength;

            // A name that is too long keeps nMaxStringLength - 4 characters and has "..."
            // appended, which makes it one character shorter than the limit.
            if (strActionName.Length > nMaxStringLength)
            {
                strActionName = string.Format("{0}...", StringHelper.SafeSubstring(strActionName, 0, nMaxStringLength - 4));
            }

            int nCount = 1;

            string strTryActionName = string.Empty;

            strFormat = strFormat.Replace("%NAME%", strActionName);

            // The counter starts at 1 and is formatted "00", giving 01 to 99 and then three
            // digits; each loop queries the database until RemoteActionExists finds no action with
            // that exact name.
            do
            {
                strTryActionName = strFormat.Replace("%COUNT%", nCount.ToString("00"));
                nCount++;
            } while (RemoteActionExists(dataContext, strTryActionName));

            return strTryActionName;
        }

        /// <summary>
        /// Any exception raised by the query is caught and reported as false, so an error cannot be
        /// told apart from a missing action.
        /// </summary>
        public static bool RemoteActionExists(int nActionID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                try
                {
                    return context.RemoteActions.Any(a => a.ID == nActionID);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Tests whether any action has exactly this name; when iExcludeActionId is given, that
        /// action is ignored so a rename can keep its own name.
        /// </summary>
        private static bool RemoteActionExists(MMEADataContext dataContext, string strName, int? iExcludeActionId = null)
        {
            return ((from p in dataContext.RemoteActions
                     where p.Name.Equals(strName)
                     where iExcludeActionId == null || (iExcludeActionId != null && p.ID != iExcludeActionId)
                     select p).Count() > 0);
        }

        /// <summary>
        /// Finds a remote-action tag by trimmed name, ignoring case, or creates one; a new tag is
        /// submitted at once, so it is written even before the caller submits.
        /// </summary>
        private static Tag GetOrCreateTag(MMEADataContext context, string strTagName)
        {
            Tag foundTag = context.Tags.Where(t => t.Type == (int)Tags.TagTypes.RemoteAction && t.Name.ToLower() == strTagName.Trim().ToLower()).FirstOrDefault();

            if (foundTag == null)
            {
                strTagName = strTagName.Trim();

                // Tag names are cut to 50 characters before insert.
                if (strTagName.Length > 50)
                {
                    strTagName = StringHelper.SafeSubstring(strTagName, 0, 50);
                }

                foundTag = new Tag
                {
                    Name = strTagName,
                    Type = (int)Tags.TagTypes.RemoteAction,
                    Options = (int)Tags.TagOptions.None
                };

                context.Tags.InsertOnSubmit(foundTag);
                context.SubmitChanges();
            }

            return foundTag;
        }

        /// <summary>
        /// Checks, ignoring case and surrounding spaces, whether any remote action already uses the
        /// name; null or blank input returns false without a query.
        /// </summary>
        public static bool RemoteActionNameExists(string strActionName)
        {
            if (strActionName == null)
            {
                return false;
            }

            strActionName = strActionName.Trim();
            strActionName = strActionName.ToLower();

            if (strActionName.Equals(string.Empty))
            {
                return false;
            }

            using (MMEADataContext context = GetDataContext())
            {
                // The lower-cased input is compared with each name lower-cased in the query, so
                // "Restart" and " RESTART " count as the same name.
                return ((from a in context.RemoteActions
                         where a.Name.ToLower().Equals(strActionName)
                         select a).Count() > 0);
            }
        }

        /// <summary>
        /// Get the all the remote actions
        /// </summary>
        /// <param name="loadDetails">Indicates whether to load detailed object information that cannot be 
        /// retrieved using the <see cref="System.Data.Linq.DataLoadOptions"/> because is required 
        /// on-demand.</param>
        /// <returns></returns>
        public static List<RemoteAction> GetRemoteActions(int userId, ScopeTypes scope, bool isGSA, string filterText, string tag, bool loadDetails, int? skip, int? take)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Preload related objects
                if (loadDetails)
                {
                    // When details are requested, the access item and its lists load together with
                    // each action, as in CopyRemoteActions.
                    DataLoadOptions loadOptions = new DataLoadOptions();
                    loadOptions.LoadWith<RemoteAction>(a => a.AccessControlItem);
                    loadOptions.LoadWith<AccessControlItem>(i => i.AccessControlLists);

                    context.LoadOptions = loadOptions;
                }

                var actions = GetRemoteActionsQuery(context, userId, scope, isGSA, filterText, tag);

                // Paging is applied only when both skip and take are given; if either is missing,
                // all matching actions are returned.
                if (skip.HasValue && take.HasValue)
                {
                    actions = actions.Skip(skip.Value).Take(take.Value);
                }

                // Lazily load the detailed information for the linq objects
                if (loadDetails)
                {
                    // Enumerating the query here runs it once to call LoadDetails on each action;
                    // ToList below runs it again to build the result.
                    foreach (RemoteAction action in actions)
                    {
                        action.LoadDetails(true);
                    }
                }

                // The result is materialized before the context is disposed, since a deferred
                // query could not run after that.
                return actions.ToList();
            }
        }

        public static int GetRemoteActionsCount(int userId, Models.AccessControl.ScopeTypes scope, bool isGSA, string filterText = null, string tag = null)
        {
            return ExecuteNonTableLocking<int>(
                (context) =>
                {
                    // The command timeout and the value passed to ExecuteNonTableLocking are both
                    // 180.
                    context.CommandTimeout = 180;
                    var query = GetRemoteActionsQuery(context, userId, scope, isGSA, filterText, tag);

                    return query.Count();
                },
                180);
        }

        public static void DeleteRemoteActions(IEnumerable<int> listActionIds)
        {
            // A null or empty list returns at once, without opening a context.
            if (listActionIds == null || !listActionIds.Any()) return;

            using (MMEADataContext context = GetDataContext())
            {
                // The access item IDs are read before the actions are deleted, because they cannot
                // be looked up from the actions afterwards.
                List<int> listAccessControlItemsToDelete = context.RemoteActions.Where(a => listActionIds.Contains(a.ID)).Select(a => a.AccessControlItemID).ToList();

                // Parameters and actions are queued together and removed in the single
                // SubmitChanges below; the parameter rows are matched by ActionID.
                context.RemoteActionParameters.DeleteAllOnSubmit(context.RemoteActionParameters.Where(p => listActionIds.Contains(p.ActionID)));
                context.RemoteActions.DeleteAllOnSubmit(context.RemoteActions.Where(a => listActionIds.Contains(a.ID)));
                context.SubmitChanges();

                // The access items are removed only after the actions that refer to them have been
                // deleted.
                AccessControlManager.DeleteAccessItems(context, listAccessControlItemsToDelete);
            }
        }

        #endregion
    }
}
