/*
 * Resolves UserInfo records for the authorization filter, checking an in-memory cache keyed by
 * user ID before loading from the data access layer. Each lookup searches the cache and falls back
 * to a database load on a miss. The result then goes to BufferUser, which stores each non-null
 * user once per ID. The cache is created in the static constructor with a one-minute time span.
 * Scans of the cached values and additions to the cache run under a lock on the cache object.
 */
using System;
using System.Linq;
using System.Security.Principal;
using Evtaria.Common.Collections;
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Profiles;
using Evtaria.WebService.EAClientAPI.Logging;

namespace Evtaria.WebService.EAClientAPI.Mobile.Auth
{
	/// <summary>
	/// Static class that is used to cache user identities, to increase speed of identity resolution.
	/// </summary>
	public static class UserManager
	{
		#region Properties

		private static KeyValueCache<int, UserInfo> Users { get; set; }

		#endregion
		
		static UserManager()
		{
			Users = new KeyValueCache<int, UserInfo>( TimeSpan.FromMinutes(1) );
		}
		
		/// <summary>
		/// Matches a cached user whose AD data equals either the GUID or the DN, ignoring case; an
		/// empty argument never matches. For example, an empty GUID plus a DN matches on the DN
		/// alone.
		/// </summary>
		public static UserInfo GetADUser(string strObjectGuid, string strDistName)
		{
			if (string.IsNullOrEmpty(strObjectGuid) && string.IsNullOrEmpty(strDistName))
				return null;

			UserInfo user;

			lock (Users)
			{
				user = Users.Values
					.Where(u => u.ActiveDirectory != null && ((!string.IsNullOrEmpty(strObjectGuid) && strObjectGuid.Equals(u.ActiveDirectory.Guid, StringComparison.CurrentCultureIgnoreCase)) || (!string.IsNullOrEmpty(strDistName) && strDistName.Equals(u.ActiveDirectory.DistinguishedName, StringComparison.CurrentCultureIgnoreCase))))
					.FirstOrDefault();
			}

			if ( user != null )
				return user;

			var logger = LogManager.Logger;
			logger.LogDebugFormat("Loading AD user from database. GUID: {0} | DN: {1}...", strObjectGuid, strDistName);

			// A null result is not cached, so a missing AD user is looked up in the database again
			// on the next call.
			user = ActiveDirectoryDataManager.GetSyncedUser(strObjectGuid, strDistName);

			BufferUser(user);

			return user;
		}
		
		public static UserInfo GetUser(int nUserID)
		{
			// The ID lookup uses the cache key directly instead of scanning the values.
			if ( Users.TryGetValue(nUserID, out var user) )
				return user;

			var logger = LogManager.Logger;
			logger.LogDebugFormat("Loading user from database. ID '{0}'...", nUserID);
			user = UserDataManager.GetUserInfo(nUserID, false);

			BufferUser(user);

			return user;
		}
		
		public static UserInfo GetUser(string strUserName)
		{
			if ( string.IsNullOrEmpty(strUserName) )
				return null;
			
			UserInfo user;
			
			lock (Users)
			{
				// Names are compared with current-culture, case-insensitive rules.
				user = Users.Values.Where(u => u.Name.Equals(strUserName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
			}

			if ( user != null )
				return user;

			var logger = LogManager.Logger;
			logger.LogDebugFormat("Loading user from database. Name '{0}'...", strUserName);

            user = UserDataManager.GetUserInfo(strUserName, false);

			BufferUser(user);
			
			return user;
		}

		public static UserInfo GetUserByEmail(string email)
		{
			if (string.IsNullOrEmpty(email))
				return null;

			UserInfo user;

			lock (Users)
			{
				// Users with no address or e-mail entry are skipped by the null-conditional chain.
				user = Users.Values.Where(u => u.Addresses?.EMail?.Equals(email, StringComparison.CurrentCultureIgnoreCase) == true).FirstOrDefault();
			}

			if (user != null)
				return user;

			var logger = LogManager.Logger;
			logger.LogDebugFormat("Loading user from database. E-mail '{0}'...", email);

			user = UserDataManager.GetUserInfoByEmail(email, false);

			BufferUser(user);

			return user;
		}

		public static UserInfo GetUser(string strUserName, string strPassword)
		{
			if (string.IsNullOrEmpty(strUserName))
				return null;

			// A null password is hashed as an empty string.
			if (strPassword == null)
				strPassword = string.Empty;

			UserInfo user;

			lock (Users)
			{
				user = Users.Values.Where(u => u.Name.Equals(strUserName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
			}

			if (user == null)
			{
				var logger = LogManager.Logger;
				logger.LogDebugFormat("Loading user info from database. Name '{0}'...", strUserName);

				user = UserDataManager.GetUserInfo(strUserName, false);
			}

			if (user != null)
			{
				// The password is checked on every call, whether the user came from the cache or
				// the database. It is hashed together with the user ID and compared with the
				// stored profile hash.
				string password = CryptHelper.ComputeHash(user.Id, strPassword, false);

				if (!ProfileDataManager.IsProfilePasswordHashCorrect(user.Id, password))
					return null;

				// Only users who passed the password check are buffered.
				BufferUser(user);
			}

			return user;
		}

		#region Private Methods

		/// <summary>
		/// An existing entry for the same ID is kept, so the first instance stored wins.
		/// </summary>
		private static void BufferUser( UserInfo user )
		{
			if ( user == null )
				return;
			
			lock ( Users )
			{
				if ( !Users.ContainsKey(user.Id) )
					Users.Add( user.Id, user );
			}
		}

        #endregion
    }
}
