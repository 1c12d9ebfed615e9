/*
 * Provides create, read, update and delete operations for HPSMObject rows. Each public method
 * opens its own data context. The Get overload that takes a context lets a caller reuse one, and
 * Update does this so that the row it changes is tracked. Lookups by object ID or by type also
 * accept rows whose ModuleServiceID is null, so such rows count for every module service.
 */
using Evtaria.DataAccess.EA.Database;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.HPSM
{
  public class HPSMDataManager : BaseDataManager
  {
    public static int Insert(HPSMObject item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        context.HPSMObjects.InsertOnSubmit(item);
        context.SubmitChanges();

        // ID is read after SubmitChanges, so any value the database generated on insert is the one
        // returned.
        return item.ID;
      }
    }

    public static HPSMObject Get(int iID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        return Get(context, iID);
      }
    }

    /// <summary>
    /// Returns null when no row has the ID.
    /// </summary>
    public static HPSMObject Get(MMEADataContext context, int iID)
    {
      return context.HPSMObjects.Where(m => m.ID == iID).FirstOrDefault();
    }

    public static HPSMObject GetByObjectID(string strObjectID, int nModuleServiceID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // A row with a null ModuleServiceID matches any module service. There is no ordering, so
        // when several rows match, which one comes back is not defined.
        return context.HPSMObjects.Where(m => (m.ModuleServiceID == null || m.ModuleServiceID==nModuleServiceID) && m.ObjectID == strObjectID).FirstOrDefault();
      }
    }

    public static List<KeyValuePair<int, string>> GetIdsForType(int iType, int nModuleServiceID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Each pair holds the row ID and its ObjectID string.
        return context.HPSMObjects
                    .Where(q => (q.ModuleServiceID == null || q.ModuleServiceID == nModuleServiceID) && q.ObjectType == iType)
                    .Select(q => new KeyValuePair<int, string>(q.ID, q.ObjectID))
                    .ToList();
      }
    }

    public static List<HPSMObject> GetObjectsForType(int iType, int nModuleServiceID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        return context.HPSMObjects
                .Where(q => (q.ModuleServiceID==null || q.ModuleServiceID==nModuleServiceID) && q.ObjectType==iType)
                .ToList();
      }
    }

    public static void Update(HPSMObject item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // The row is loaded in the same context so that the copied values are tracked and written
        // by SubmitChanges. An unknown ID throws ArgumentException before anything is changed.
        HPSMObject sqlData = Get(context, item.ID);
        if (null == sqlData)
        {
          throw new ArgumentException(String.Format("Can't update data item with type {0}. No data for ID='{1}' found.",
            typeof(HPSMObject).Name, item.ID));
        }

        LinqHelper.CopyProperties(item, sqlData);
        context.SubmitChanges();
      }
    }

    public static void Delete(int iID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Deleting an ID that does not exist does nothing.
        HPSMObject objDelete = context.HPSMObjects.Where(q => q.ID == iID).FirstOrDefault();
        if (null != objDelete)
        {
          context.HPSMObjects.DeleteOnSubmit(objDelete);
          context.SubmitChanges();
        }
      }
    }
  }
}
