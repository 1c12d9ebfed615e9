/*
 * Deletes event provider rows in bulk by their IDs.
 */
using Evtaria.DataAccess.EA.Database;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.Configuration
{
  public class ConfigurationDataManager : BaseDataManager
  {
        public static void RemoveWebServiceProvidersByID(IEnumerable<int> listProviderIDs)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Each row whose ID appears in the list is queued for deletion, and a single
                // SubmitChanges writes the deletes. IDs with no row are ignored.
                var objProviders = context.EventProviders.Where(prov => listProviderIDs.Contains(prov.ID));

                context.EventProviders.DeleteAllOnSubmit(objProviders);
                context.SubmitChanges();
            }
        }
    }
}   
