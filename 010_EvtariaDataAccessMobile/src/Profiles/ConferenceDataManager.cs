/*
 * Looks up the alert runtime detail whose ExternalID equals the given value, using a fresh data
 * context per call and returning null when no row matches.
 */
using System.Linq;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.Mobile.Profiles
{
    public class ConferenceDataManager : BaseDataManager
    {
        public static AlertRuntimeDetail GetConferenceStatus(string externalId)
        {
            using (var context = GetDataContext())
            {
                return context.AlertRuntimeDetails.Where(adr => adr.ExternalID == externalId).FirstOrDefault();
            }
        }
    }
}
