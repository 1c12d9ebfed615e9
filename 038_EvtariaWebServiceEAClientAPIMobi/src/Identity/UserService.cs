/*
 * IdentityServer3 user service that maps sign-ins to user records through UserManager. External
 * sign-ins are matched from the claim types configured in Options, in this order: AD object GUID
 * or distinguished name, then profile id, then profile name, then email. Local sign-ins are
 * matched by user name and password. A match sets AuthenticateResult with the user id as the
 * subject; no match leaves it unset. Profile-data and active checks parse that subject back into
 * an id through GetUserBySubjectId. Every method catches and logs exceptions and returns a
 * completed task, so a failure leaves the context as it was.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

using Evtaria.Common.Logging;

using Evtaria.Models.Profiles;

using Evtaria.WebService.EAClientAPI.Mobile.Auth;

using IdentityServer3.Core.Extensions;
using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services.Default;
using Evtaria.WebService.EAClientAPI.Logging;

namespace Evtaria.WebService.EAClientAPI.Mobile.Identity
{
	public class UserService : UserServiceBase
	{
		#region Properties

		public UserServiceOptions Options { get; set; }

		private static CTraceLogger Logger
		{
			get { return LogManager.Logger; }
		}

		#endregion

		#region Constructor

		public UserService(UserServiceOptions options)
		{
			Options = options;
		}
		#endregion
		#region IUserService methods

		public override Task AuthenticateExternalAsync(ExternalAuthenticationContext context)
		{
			try
			{
				ExternalIdentity eId = context.ExternalIdentity;
				string strObjectGUID = eId.Claims.GetFirstClaimValue(Options.ClaimsForADObjectGuid, true);
				string strDistName = eId.Claims.GetFirstClaimValue(Options.ClaimsForADDistinguishedName, false);
				string strEmail = eId.Claims.GetFirstClaimValue(Options.ClaimsForEmail, false);
				UserInfo userInfo = null;

				//First try to get profile by ad info...
				if (!string.IsNullOrEmpty(strObjectGUID) || !string.IsNullOrEmpty(strDistName))
				{
					userInfo = UserManager.GetADUser(strObjectGUID, strDistName);
				}

				// Profile id and then profile name are tried only when the AD lookup was skipped
				// or found nothing.
				if (userInfo == null)
				{
					//or with profile id...
					var nProfileID = eId.Claims.GetFirstClaimValueInt(Options.ClaimsForProfileID);
					if (nProfileID != null)
					{
						userInfo = UserManager.GetUser(nProfileID.Value);
					}

					if (userInfo == null)
					{
						//... or profile name
						var strProfileName = eId.Claims.GetFirstClaimValue(Options.ClaimsForProfileName, false);
						if (!string.IsNullOrEmpty(strProfileName))
						{
							userInfo = UserManager.GetUser(strProfileName);
						}
					}
				}

				//... or at the very end with email
				if (userInfo == null && !string.IsNullOrEmpty(strEmail))
				{
					userInfo = UserManager.GetUserByEmail(strEmail);
				}

				if (userInfo != null)
				{
					// The subject is the numeric user id as a string, which GetUserBySubjectId
					// later parses back; no extra claims are attached.
					context.AuthenticateResult = new AuthenticateResult(
						subject: userInfo.Id.ToString(),
						name: userInfo.Name,
						identityProvider: "idsrv",
						claims: null);
				}
				else if (ApplicationSettings.AuthLogging)
				{
					Logger.LogWarn("External user cannot be loaded.");
					if (string.IsNullOrEmpty(strDistName) && string.IsNullOrEmpty(strObjectGUID) &&
						string.IsNullOrEmpty(strEmail))
					{
						Logger.LogWarn("No claim values found: ");
						Logger.LogDebug("Claims for Guid: " + Options.ClaimsForADObjectGuid.ClaimsToString());
						Logger.LogDebug("Claims for Dist name: " + Options.ClaimsForADDistinguishedName.ClaimsToString());
						Logger.LogDebug("Claims for Email: " + Options.ClaimsForEmail.ClaimsToString());
					}
					else
					{
						Logger.LogDebug("Claim Value for Guid: " + strObjectGUID);
						Logger.LogDebug("Claim Value for Dist name: " + strDistName);
						Logger.LogDebug("Claim Value for Email: " + strEmail);
					}
				}
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error while authenticating external user. Exception: {0}",
					Logger.FormatExceptionLogString(exception));
			}

			return Task.FromResult(0);
		}

		public override Task AuthenticateLocalAsync(LocalAuthenticationContext context)
		{
			try
			{
				var userInfo = UserManager.GetUser(context.UserName, context.Password);

				// A null result means the credentials were not accepted, and AuthenticateResult
				// stays unset.
				if (userInfo != null)
				{
					context.AuthenticateResult = new AuthenticateResult(
						subject: userInfo.Id.ToString(),
						name: userInfo.Name,
						identityProvider: "idsrv",
						claims: null);
				}
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error while authenticating local user. Exception: {0}",
					Logger.FormatExceptionLogString(exception));
			}

			return Task.FromResult(0);
		}

		public override Task GetProfileDataAsync(ProfileDataRequestContext context)
		{
			try
			{
				var strSubjectId = context.Subject.GetSubjectId();
				var user = GetUserBySubjectId(strSubjectId);

				// The user lookup only gates issuing claims: the issued claims come from the
				// subject's existing claims, not from the user record.
				if (user != null)
				{
					if (context.AllClaimsRequested)
					{
						context.IssuedClaims = context.Subject.Claims;
					}
					else if (context.RequestedClaimTypes != null)
					{
						context.IssuedClaims = context.Subject.Claims.Where(x => context.RequestedClaimTypes.Contains(x.Type));
					}
				}
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error while getting profile data. Exception: {0}",
					Logger.FormatExceptionLogString(exception));
			}

			return Task.FromResult(0);
		}

		public override Task IsActiveAsync(IsActiveContext context)
		{

			try
			{
				var user = GetUserBySubjectId(context.Subject.GetSubjectId());
				// A missing user and a user whose IsActive is false both count as inactive.
				context.IsActive = user != null && user.IsActive;
			}
			catch (Exception exception)
			{
				Logger.LogErrorFormat("Unexpected error while checking if user is active. Exception: {0}",
					Logger.FormatExceptionLogString(exception));
			}

			return Task.FromResult(0);
		}
	
		#endregion
		#region Helper methods

		private UserInfo GetUserBySubjectId(string strSubjectId)
		{
			// For example, "42" looks up user 42, while a blank or non-numeric subject such as
			// "abc" returns null without a lookup.
			if (string.IsNullOrWhiteSpace(strSubjectId))
			{
				return null;
			}

			int nUserID;
			if (int.TryParse(strSubjectId, out nUserID))
			{
				return UserManager.GetUser(nUserID);
			}
			return null;
		}

		#endregion
	}
}
