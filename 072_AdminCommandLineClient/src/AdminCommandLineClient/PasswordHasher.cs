/*
 * Hashes stored passwords in the database behind the given connection string, either for one named
 * profile or for all profiles, profile PINs and subscription users in one pass. Both set the
 * shared database connection first and report a TaskResults value plus a message. A DbException is
 * caught before other exceptions and gives SqlError rather than InternalError. The bulk pass runs
 * in a single serializable transaction and writes an MMEA "Version" key as a marker, and a later
 * run refuses when that marker exists.
 */
using System.Data;
using System.Data.Common;
using System;
using System.Data.Linq;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Profiles;

namespace AdminCommandLineClient
{
    class PasswordHasher : BaseTask
    {
        /// <summary>
        /// Hashes the given plain password with CryptHelper.ComputeHash, using the profile's ID and
        /// the password, then saves it. This runs regardless of the Version marker, so the stored
        /// value is always the new password's hash.
        /// </summary>
        public static TaskResults HashPassword(string strDbConnectionString, string strProfname, string strProfpwd, out string strError)
        {
            try
            {
                BaseDataManager.SetDatabaseConnection(strDbConnectionString, true);

                MMPROFILE profile = ProfileDataManager.GetProfileByName(strProfname);
				
				// An unknown profile name is reported as GeneralError, not as an exception.
				if (profile == null)
                {
                    strError = "Profile does not exist.";
                    return TaskResults.GeneralError;
                }

                string strHashedPassword = CryptHelper.ComputeHash(profile.ID, strProfpwd);
                profile.PROFPWD = strHashedPassword;

                ProfileDataManager.UpdateProfile(profile);

                strError = "Profile password updated.";
                return TaskResults.OK;
            }
            catch (DbException kex)
            {
                strError = BaseTask.LogException(kex);
                return TaskResults.SqlError;
            }
            catch (Exception ex)
            {
                strError = BaseTask.LogException(ex);
                return TaskResults.InternalError;
            }
        }

        public static TaskResults HashPasswords(string strDbConnectionString, out string strError)
        {
            try
            {
                BaseDataManager.SetDatabaseConnection(strDbConnectionString, true);
				
                using (MMEADataContext dataContext = BaseDataManager.GetDataContext())
                {
                    // The connection is opened explicitly so the transaction can be started on it
                    // and given to the data context. All reads and updates below then share that
                    // one transaction.
                    dataContext.Connection.Open();

                    using (DbTransaction transaction = dataContext.Connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        dataContext.Transaction = transaction;
						
						// A present marker means an earlier pass committed, so hashing again would
						// hash the hashes. Returning here disposes the uncommitted transaction,
						// which rolls it back.
						if (KeyValueCollectionManager.GetValue(dataContext, "MMEA", "Version") !=null)
                        {
                            strError = "Passwords already hashed.";
                            return TaskResults.PwdAlreadyHahsed;
                        }

                        // A null profile password is hashed as the empty string, so every profile
                        // ends with a hash.
                        UpdateDataDelegate<MMPROFILE_Min> updater = delegate(MMPROFILE_Min profile)
                        {
                            string strPassword = "";
                            if (profile.PROFPWD != null)
                            {
                                strPassword = profile.PROFPWD;
                            }
                            strPassword = CryptHelper.ComputeHash(profile.ID, strPassword);
                            profile.PROFPWD = strPassword;
                        };

                        ProfileDataManager.UpdateProfiles(dataContext, updater);

                        // Unlike passwords, a null remote action PIN is left null rather than
                        // hashed.
                        UpdateDataDelegate<ProfilesExtension> updaterExtension = delegate(ProfilesExtension profile)
                        {
                            if (profile.RemoteActionPIN != null)
                            {
                                string strActionPin = CryptHelper.ComputeHash(profile.ID, profile.RemoteActionPIN);
                                profile.RemoteActionPIN = strActionPin;
                            }
                        };

                        ProfileDataManager.UpdateProfileExtensions(dataContext, updaterExtension);

                        UpdateDataDelegate<SubscriptionUser> subscriptionUserUpdater = delegate(SubscriptionUser profile)
                        {
                            string strPassword = "";
                            if (profile.Password != null)
                            {
                                strPassword = profile.Password;
                            }
                            strPassword = CryptHelper.ComputeHash(profile.ID, strPassword);
                            profile.Password = strPassword;
                        };

                        SubscriptionsDataManager.UpdateUsers(dataContext, subscriptionUserUpdater);

                        // The marker is written inside the same transaction as the hashes. Either
                        // all hashes commit together with it, or, on any exception, none do and a
                        // rerun starts from the original values.
                        KeyValueCollection kvc = new KeyValueCollection()
                        {
                            Component = "MMEA",
                            Type = null,
                            Key = "Version",
                            Value = "4.5",
                            Options = 0
                        }; 

                        KeyValueCollectionManager.UpdateValue(dataContext, kvc);

                        transaction.Commit();
                    }
                }
            }
            catch (DbException kex)
            {
                strError = BaseTask.LogException(kex);
                return TaskResults.SqlError;
            }
            catch (Exception ex)
            {
                strError = BaseTask.LogException(ex);
                return TaskResults.InternalError;
            }

            strError = "Passwords hashed successfully.";
            return TaskResults.OK;
        }
    }
}
