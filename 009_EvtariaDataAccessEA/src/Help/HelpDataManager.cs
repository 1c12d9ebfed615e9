/*
 * Reads and records a user's progress through first-steps help items. GetStepsForUser loads every
 * step with its read flag and required permissions, then keeps the steps the user's permissions
 * unlock, in Order sequence. SetStepAsRead adds one read record per profile and step.
 */
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Help;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.Help
{
    public class HelpDataManager : BaseDataManager
    {
        /// <summary>
        /// A step is shown when the user holds at least one of its permissions with an equal or
        /// higher scope. If that permission has a conjunction group, every other permission in that
        /// group must also be held. Example: a step needs A ungrouped and B, C in group 1. A alone
        /// shows it, B alone does not, and B with C does. A step with no permissions is never
        /// shown.
        /// </summary>
        public static IEnumerable<Step> GetStepsForUser(UserInfo userInfo)
        {
            using (var context = BaseDataManager.GetDataContext())
            {
                var userPermissions = RoleDataManager.GetUserPermissions(userInfo, false);

                // The query is materialized after ordering, so the permission filter and the
                // mapping to Step run in memory against the userPermissions list.
                return context.FirstStepsItems.Select(fsi => new
                {
                    ID = fsi.ID,
                    Title = fsi.Title,
                    Description = fsi.Description,
                    Text = fsi.Text,
                    VideoTag = fsi.VideoTag,
                    Order = fsi.Order,
                    IsRead = fsi.FirstStepsUserReads.Any(fsur => fsur.ProfileID == userInfo.Id),
                    Permissions = fsi.FirstStepsPermissions.Select(sp => new
                    {
                        PermissionID = sp.PermissionTypeID,
                        Scope = sp.Scope,
                        ConjunctionGroup = sp.ConjunctionGroup
                    }).ToList()
                }).OrderBy(s => s.Order).ToList()

                    .Where(fsi => fsi.Permissions.Any(sp =>
                        userPermissions.Any(up => up.PermissionID == sp.PermissionID && up.Scope >= sp.Scope) &&
                        (!sp.ConjunctionGroup.HasValue || !fsi.Permissions.Any(sp1 =>
                            sp1.ConjunctionGroup == sp.ConjunctionGroup && !userPermissions.Any(up1 => up1.PermissionID == sp1.PermissionID && up1.Scope >= sp1.Scope)))))

                    .Select(fsi => new Step
                    {
                        ID = fsi.ID,
                        Title = fsi.Title,
                        Description = fsi.Description,
                        Text = fsi.Text,
                        VideoTag = fsi.VideoTag,
                        Order = fsi.Order,
                        IsRead = fsi.IsRead,
                        RequiredPermissionTypes = fsi.Permissions.Select(p => p.PermissionID).ToList()
                    }).ToList();
            }
        }

        public static void SetStepAsRead(int nProfileID, int nStepID)
        {
            using (var context = BaseDataManager.GetDataContext())
            {
                // The existence check keeps repeated calls from adding a second read row, and
                // SubmitChanges runs only when a row is inserted.
                if (!context.FirstStepsUserReads.Any(s => s.FirstStepItemID == nStepID && s.ProfileID == nProfileID))
                {
                    context.FirstStepsUserReads.InsertOnSubmit(new FirstStepsUserRead { FirstStepItemID = nStepID, ProfileID = nProfileID });
                    context.SubmitChanges();
                }
            }
        }
    }
}
