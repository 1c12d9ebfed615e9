/*
 * Queries the system status table and maps each matching row to an ObjectStatusInfo through
 * ToObjectStatus. Rows are filtered by instance, by status object, or both. Each method opens and
 * disposes its own data context and materializes its results before the context closes.
 */
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Kernel.SystemStatus;
using Evtaria.Models.SystemStatus;

namespace Evtaria.DataAccess.EA.SystemStatus
{
    public class SystemStatusDataManager : BaseDataManager
	{
        public static ObjectStatusInfo GetObjectStatusInfo(int instanceId, Objects statusObject)
        {
            using (MMEADataContext context = GetDataContext())
			{
                // The Objects enum is compared by its integer value against ObjectID. Null is
                // returned when the instance has no row for that object.
                return context.SystemStatus.Where(s => s.InstanceID == instanceId && s.ObjectID == (int)statusObject)
                        .Select(s => s.ToObjectStatus())
                        .FirstOrDefault();
			}
		}

        public static List<ObjectStatusInfo> GetObjectStatusInfos(int? instanceId = null)
        {
            using (MMEADataContext context = GetDataContext())
			{
                IQueryable<Database.SystemStatus> objectStatus = context.SystemStatus;

                // With no instance ID given, this filter is skipped and rows of every instance are
                // returned.
                if (instanceId.HasValue)
                {
                    objectStatus = objectStatus.Where(s => s.InstanceID == instanceId.Value);
                }

                return objectStatus
                        .Select(s => s.ToObjectStatus())
                        .ToList();
			}
		}

        public static List<ObjectStatusInfo> GetObjectStatusInfos(Objects statusObject)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.SystemStatus
                    .Where(s => s.ObjectID == (int)statusObject)
                    .Select(s => s.ToObjectStatus())
                    .ToList();
            }
        }
    }
}
