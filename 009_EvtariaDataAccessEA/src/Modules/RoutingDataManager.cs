using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;
using Evtaria.Common.Definitions;

namespace Evtaria.DataAccess.EA.Modules
{
    /// <summary>
    /// Manages message routing data, providing methods to retrieve, modify, and manage message routes.
    /// </summary>
    public class RoutingDataManager : BaseDataManager
    {
        /// <summary>
        /// Gets a list of all message routing MessageRoutes
        /// </summary>
        /// <returns>List of all MessageRoutes</returns>
        public static List<MessageRoute> GetAllRoutes()
        {
            // Each call opens its own data context and disposes it before returning, so no entity
            // returned from this class stays attached or change-tracked.
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Every row is converted, so the whole table is loaded; an empty table gives an
                // empty list, never null.
                return mmeaDataContext.MMROUTINGs.Select(r => r.ToMessageRoute()).ToList();
            }
        }
        /// <summary>
        /// Gets a list of all message routing MessageRoutes ordered by the media type, bAsc determines whether it is ordered in ascending order
        /// </summary>
        /// <returns>List of all MessageRoutes</returns>
        public static List<MessageRoute> GetAllRoutesOrderedByMedia(bool bAsc)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Only the media type order flips with bAsc; ties are always broken by ascending
                // ID, so rows with the same media type keep a stable order in both directions.
                return (bAsc? mmeaDataContext.MMROUTINGs.OrderBy(r => r.MSGTYPE).ThenBy(r=> r.ID): mmeaDataContext.MMROUTINGs.OrderByDescending(r => r.MSGTYPE).ThenBy(r => r.ID)).Select(r => r.ToMessageRoute()).ToList();
            }
        }

        /// <summary>
        /// Gets a list of all message routing MessageRoutes ordered by the route name, bAsc determines whether it is ordered in ascending order
        /// </summary>
        /// <returns>List of all MessageRoutes</returns>
        public static List<MessageRoute> GetAllRoutesOrderedByName(bool bAsc)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Same rule as the media ordering: the name order follows bAsc, while equal names
                // are always ordered by ascending ID.
                return (bAsc ? mmeaDataContext.MMROUTINGs.OrderBy(r => r.NAME).ThenBy(r => r.ID) : mmeaDataContext.MMROUTINGs.OrderByDescending(r => r.NAME).ThenBy(r => r.ID)).Select(r => r.ToMessageRoute()).ToList();
            }
        }

        /// <summary>
        /// Gets a list of all message routing MessageRoutes for the given MediaType.
        /// </summary>
        /// <param name="mediaType">Media type to get routes for</param>
        /// <returns>List of all MessageRoutes of the given MediaType.</returns>
        public static List<MessageRoute> GetRoutes(MediaType.MediaTypes mediaType)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // The enum is compared through its string form, because MSGTYPE holds text; a
                // media type with no stored text matches no rows.
                return mmeaDataContext.MMROUTINGs.Where(r => r.MSGTYPE == MediaType.MediaTypesToString(mediaType)).Select(r => r.ToMessageRoute()).ToList();
            }
        }

        /// <summary>
        /// Gets a list of all message routing MessageRoutes, while it Does consider the TenantIDs given.
        /// </summary>
        /// <param name="tenantIDs">TenantIDs to consider</param>
        /// <returns>List of all authorized MessageRoutes.</returns>
        public static List<MessageRoute> GetRoutes(int[] tenantIDs)
        {
            // A null array or any array holding -1 means no tenant restriction, so every route is
            // returned, including routes without a tenant entry.
            if (tenantIDs == null || tenantIDs.Contains(-1))
            {
                return GetAllRoutes();
            }

            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Only routes that have a route-type tenant entry are returned. A route with
                // several matching tenant entries appears once per entry, so duplicates are
                // possible.
                return (from r in mmeaDataContext.MMROUTINGs
                        join te in mmeaDataContext.TenantEntities
                        on r.ID equals te.EntityID
                        where te.EntityType == (int)Common.Definitions.EnterpriseAlert.EntityTypes.MessageRoute &&
                            (te.TenantID == null || tenantIDs.Contains((int)te.TenantID)) // If TenantId is NULL, item is in Common Space
                        select r).Select(r => r.ToMessageRoute()).ToList();
            }
        }

        /// <summary>
        /// Gets the count of all media-routings for the given mediaType.
        /// </summary>
        /// <param name="mediaType">MediaType to check.</param>
        /// <returns>Count of media-routings of given mediaType.</returns>
        public static int GetCount(MediaType.MediaTypes mediaType)
        {
            // The count runs in the database, so no rows are loaded.
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                return mmeaDataContext.MMROUTINGs.Where(r => r.MSGTYPE == MediaType.MediaTypesToString(mediaType)).Count();
            }
        }

        /// <summary>
        /// Gets the count of all media-routings for the given mediaType and given prefix.
        /// </summary>
        /// <param name="mediaType">MediaType to check.</param>
        /// <param name="strPrefix">prefix to check.</param>
        /// <returns>Count of media-routings of given mediaType and prefix.</returns>
        public static int GetCount(MediaType.MediaTypes mediaType, string strPrefix)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // The prefix is compared for equality; with a null prefix LINQ to SQL is expected
                // to match rows whose PREFIX is NULL.
                return mmeaDataContext.MMROUTINGs.Where(r => r.MSGTYPE == MediaType.MediaTypesToString(mediaType) && r.PREFIX == strPrefix).Count();
            }
        }

        /// <summary>
        /// Checks if a route with the given name already exists.
        /// </summary>
        /// <param name="strName">The route name to check for.</param>
        /// <returns>TRUE, if a route with the given name already exists.</returns>
        public static bool RouteExists(string strName)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Names are not unique, so this only says that at least one route carries the
                // name.
                return mmeaDataContext.MMROUTINGs.Any(r => r.NAME == strName);
            }
        }

        /// <summary>
		/// Checks if a route with the given id already exists.
		/// </summary>
		/// <param name="id">The route id to check for.</param>
        /// <returns>TRUE, if a route with the given id already exists.</returns>
        public static bool RouteExists(int id)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                return mmeaDataContext.MMROUTINGs.Any(r => r.ID == id);
            }
        }

        /// <summary>
		/// Gets all routes for the given name.
		/// </summary>
		/// <param name="strName">The route name to get routes for.</param>
		/// <returns>List of MessageRoutes that match the given name.</returns>
		public static List<MessageRoute> GetRoutesByName(string strName)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Names are not unique, so several routes can come back; none gives an empty list.
                return mmeaDataContext.MMROUTINGs.Where(r => r.NAME == strName).Select(r => r.ToMessageRoute()).ToList();
            }
        }

        /// <summary>
        /// Gets a message Route by id.
        /// </summary>
        /// <param name="id">ID to search.</param>
        /// <returns>MessageRoute</returns>
        public static MessageRoute GetRoute(int id)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // A missing ID gives null, not an exception.
                var mmrouting = mmeaDataContext.MMROUTINGs.Where(r => r.ID == id).FirstOrDefault();
                return mmrouting == null ? null : mmrouting.ToMessageRoute();
            }
        }
        /// <summary>
        /// Inserts the message route.
        /// </summary>
        /// <param name="messageRoute">The message route.</param>
        public static void Insert(MessageRoute messageRoute)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                MMROUTING mmrouting = new MMROUTING();
                // The new row is filled from the model before insertion; the row's ID is left for
                // the database to assign.
                mmrouting.Update(messageRoute);
                mmeaDataContext.MMROUTINGs.InsertOnSubmit(mmrouting);
                mmeaDataContext.SubmitChanges();
                // The generated ID is written back into the caller's model only after
                // SubmitChanges, so the caller can go on using the same object.
                messageRoute.ID = mmrouting.ID;
            }
        }

        /// <summary>
        /// Renames a route.
        /// </summary>
        /// <param name="strOldName">Old Name of Route.</param>
        /// <param name="strNewName">New Name of Route.</param>
        public static void Rename(string strOldName, string strNewName)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // Every route with the old name is renamed in one submit; no match renames nothing
                // and throws nothing.
                List<MMROUTING> mmroutingList = mmeaDataContext.MMROUTINGs.Where(r => r.NAME == strOldName).ToList();
                foreach (MMROUTING mmrouting in mmroutingList)
                {
                    mmrouting.NAME = strNewName;
                }
                mmeaDataContext.SubmitChanges();
            }
        }
        /// <summary>
        /// Deletes a message route.
        /// </summary>
        /// <param name="id">ID to delete.</param>
        public static void Delete(int id)
        {
            // An unknown ID is ignored, so deleting twice does not fail.
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                var mmrouting = mmeaDataContext.MMROUTINGs.Where(r => r.ID == id).FirstOrDefault();
                if (mmrouting != null)
                {
                    mmeaDataContext.MMROUTINGs.DeleteOnSubmit(mmrouting);
                    mmeaDataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Deletes all message routes with the given name.
        /// </summary>
        /// <param name="strRouteName">Route Name to delete.</param>
        public static void Delete(string strRouteName)
        {
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                // All rows with the name are deleted in one submit, so either all of them go or
                // none does if the submit fails.
                List<MMROUTING> mmroutingList = mmeaDataContext.MMROUTINGs.Where(r => r.NAME == strRouteName).ToList();
                foreach (MMROUTING mmrouting in mmroutingList)
                {
                    mmeaDataContext.MMROUTINGs.DeleteOnSubmit(mmrouting);
                }
                mmeaDataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Updates the given list of message routes.
        /// </summary>
        /// <param name="routes">List of message Routes.</param>
        public static void UpdateRoutes(List<MessageRoute> routes)
        {
            // Routes whose ID is not found are skipped silently; a null list throws.
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                foreach (MessageRoute route in routes)
                {
                    // SingleOrDefault throws if the ID were ever stored twice, so ID must stay
                    // unique.
                    MMROUTING mmrouting = mmeaDataContext.MMROUTINGs.SingleOrDefault(r => r.ID == route.ID);
                    if (mmrouting != null)
                    {
                        mmrouting.Update(route);
                    }
                    // Changes are submitted after every route, so a failure part-way leaves the
                    // earlier routes already saved.
                    mmeaDataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
		/// Updates the given message route.
		/// </summary>
		/// <param name="route">Message Route.</param>
        /// <returns>FALSE on failure.</returns>
        public static bool Update(MessageRoute route)
        {
            // Returns false only when no route has the ID; database errors surface as exceptions,
            // not as false.
            using (MMEADataContext mmeaDataContext = GetDataContext())
            {
                MMROUTING mmrouting = mmeaDataContext.MMROUTINGs.SingleOrDefault(r => r.ID == route.ID);
                if (mmrouting != null)
                {
                    mmrouting.Update(route);
                    mmeaDataContext.SubmitChanges();
                    return true;
                }
            }

            return false;
        }
    }
}
