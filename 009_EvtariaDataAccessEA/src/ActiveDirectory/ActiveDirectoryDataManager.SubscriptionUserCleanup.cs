/*
 * Deletes the subscription users tied to subscription-profile directory objects, sparing objects
 * whose Guid is in the keep list, and returns the deleted users. Matching objects are loaded and
 * filtered in memory; each remaining Guid then selects users whose ID equals that object's
 * ObjectID. All deletions are committed in one submit.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
        public static List<UserInfo> CleanSyncedSubscriptionUsers(List<string> listGuidsNotToDelete)
        {
            var context = GetDataContext();
            try
            {
                var deleted = new List<UserInfo>();

                var infos = context.ActiveDirectoryObjects
                    .Where(o => o.ObjectType == (int)ObjectTypes.SubscriptionProfile)
                    .Select(o => new ActiveDirectoryInfo
                    {
                        Name = o.Name,
                        DistinguishedName = o.DistinguishedName,
                        Guid = o.Guid,
                        Options = o.Options,
                        EmployeeID = o.EmployeeID,
                        MemberCount = o.SyncCount
                    }).ToList();
                // The keep list is applied only after every subscription-profile object has been
                // loaded.
                infos.RemoveAll(o => listGuidsNotToDelete.Contains(o.Guid));

                foreach (var info in infos)
                {
                    var matching = context.SubscriptionUsers.Where(p => context.ActiveDirectoryObjects.Where(o => o.ObjectType == (int)ObjectTypes.SubscriptionProfile && o.Guid == info.Guid)
                        .Select(o => o.ObjectID).Contains(p.ID)).ToList();
                    context.SubscriptionUsers.DeleteAllOnSubmit(matching);
                    // Users are converted before the submit, so if the submit throws, nothing is
                    // returned.
                    deleted.AddRange(matching.Select(p => p.ToUserInfo(true)));
                }

                context.SubmitChanges();

                return deleted;
            }
            finally
            {
                // The finally block disposes the context whether the method returns or throws.
                if (context != null)
                    context.Dispose();
            }
        }
    }
}
