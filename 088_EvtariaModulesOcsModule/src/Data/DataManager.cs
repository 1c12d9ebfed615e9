/*
 * Reads and updates SIP profile rows through a data context from BaseDataManager.
 * SetDatabaseConnection must succeed first, because both queries throw InvalidOperationException
 * until it does. Database errors are swallowed: reads return an empty list and updates return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Evtaria.Modules.OcsModule.Common;
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Modules.OcsModule.Data
{
    internal static class DataManager
    {
        /// <summary>
        /// Shared by all callers. A later failed SetDatabaseConnection sets it back to false and
        /// blocks the queries again.
        /// </summary>
        private static bool bInitialized = false;

        internal class SipProfile
        {
            public Int32 Id { get; set; }
            public String ProfileName { get; set; }
            public String SipAddress { get; set; }
        }

        internal static List<SipProfile> GetSipProfiles()
        {
            if (!bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                using (MMEADataContext dataCont = BaseDataManager.GetDataContext())
                {
                    // Profiles with a null or empty ADRSIP are left out. The context is disposed
                    // after ToList has run the query.
                    return dataCont.MMPROFILEs.Where(p => p.ADRSIP != null && p.ADRSIP.Length > 0).Select(p => new SipProfile { Id = p.ID, ProfileName = p.PROFNAME, SipAddress = p.ADRSIP }).ToList();
                }
            }
            catch (Exception)
            {
                return new List<SipProfile>();
            }
        }

        internal static Boolean SetDatabaseConnection(String strConnection, Boolean bConvertToSqlServer)
        {
            // Stores the result so the guard clauses in the other methods follow the most recent
            // connection attempt.
            bInitialized = BaseDataManager.SetDatabaseConnection(strConnection, bConvertToSqlServer);
            return bInitialized;
        }

        internal static Boolean UpdatePresence(String strSipAddress, Int32 nAvailability)
        {
            if (!bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                using (MMEADataContext dataCont = BaseDataManager.GetDataContext())
                {
                    // Takes the first profile with this SIP address. If none matches, no row
                    // changes and the method returns false.
                    MMPROFILE curProfile = dataCont.MMPROFILEs.Where(p => p.ADRSIP == strSipAddress).FirstOrDefault();

                    if (curProfile == null)
                    {
                        return false;
                    }

                    // The enum name is stored as text, so an availability of 6500 saves "Busy".
                    curProfile.PRESENCE = Common.Convert.ToUserPresenceState(nAvailability).ToString();
                    dataCont.SubmitChanges();

                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
