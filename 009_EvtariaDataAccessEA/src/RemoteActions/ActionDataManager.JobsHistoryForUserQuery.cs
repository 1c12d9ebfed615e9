using System;
using System.Linq;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    public partial class ActionDataManager : BaseDataManager
    {
        /// <summary>
        /// Composes a query without running it, so each caller's enumeration hits the database. A
        /// job is kept only when its action's access item has an entry for this user with account
        /// type Profile.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<RemoteJobsHistory>> RemoteJobsHistoryForUser =
            (context, userId) => from h in context.RemoteJobsHistories
                                 let acl = from aclList in context.AccessControlLists
                                           where aclList.AccessControlItemID == h.RemoteActionsHistory.RemoteAction.AccessControlItemID
                                           && aclList.AccountID == userId
                                           && aclList.AccountType == (int)AccessControl.AccountType.Profile
                                           select aclList.AccountID
                                 where acl.Contains(userId)
                                 select h;
    }
}
